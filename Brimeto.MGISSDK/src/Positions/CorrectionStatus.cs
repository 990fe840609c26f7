using System;

namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Packs four 4-bit fields into one ushort: time in bits 12-15, type in 8-11, source in 4-7,
    /// occupation in 0-3. The default value (all zero) reads as Uncorrected, Unknown type, Unknown
    /// source, Unknown occupation.
    /// </summary>
    public struct CorrectionStatus
    {
        public enum Time
        {
            // Position is not corrected
            Uncorrected = 0,

            // Corrections were applied at the receiver
            RealTime = 1,

            // Corrections were applied after the fact
            PostProcessed = 2,
        };

        public enum Type
        {
            // Corrections are unknown or not applicable
            Unknown = 0,

            // Position is L1 code only
            L1Code = 1,

            // Position is L1+L2 code
            L1L2Code = 2,

            // Position is L1 carrier phase, float solution
            L1CarrierFloat = 3,

            // Position is L1+L2 carrier phase, float solution
            L1L2CarrierFloat = 4,

            // Position is L1 carrier phase, with fixed ambiguities
            L1CarrierFixed = 5,

            // Position is L1+L2 carrier phase, with fixed ambiguities
            L1L2CarrierFixed = 6,
        };

        public enum Source
        {
            // Unknown source of corrections
            Unknown = 0,

            // Corrections were applied at a single base station
            SingleBase = 1,

            // Corrections were applied using a local area network
            LocalAreaNetwork = 2,

            // Corrections were applied using a wide area network
            WideAreaNetwork = 3,
        };

        public enum Occupation
        {
            // Unknown occupation type
            Unknown = 0,

            // Position was taken on a static location (e.g., tripod)
            Static = 1,

            // Position was taken during kinematic motion (e.g., handheld or vehicle mounted)
            Kinematic = 2,
        };

        private ushort _status;

        /// <summary>
        /// Construct a CorrectionStatus for an uncorrected position
        /// </summary>
        /// <param name="time">Only uncorrected time is allowed, use the other constructor for corrected positions.</param>
        public CorrectionStatus(Time time)
        {
            // Usually we would construct with a correction time and source and occupation, 
            // setting the Type to unknown (it is usually set for each position after construction)
            // Here we support construction of an invalid status to support "CorrectionStatus = new CorrectionStatus(Time.Uncorrected);"
            if (time != Time.Uncorrected)
            {
                // Any other time is rejected so that a corrected status is always built with its
                // source and occupation.
                throw new Exception("Use this constructor only for uncorrected positions");
            }

            _status = 0;
        }

        public CorrectionStatus(Time time, Type type, Source source, Occupation occupation)
        {
            uint timeStatus = (uint) time;
            // Each enum value must fit in 4 bits; a larger value would spill into the neighbouring
            // field. For example RealTime, L1CarrierFixed, SingleBase, Kinematic gives 0x1512.
            timeStatus <<= 12;

            uint typeStatus = (uint) type;
            typeStatus <<= 8;
            
            uint sourceStatus = (uint) source;
            sourceStatus <<= 4;

            uint occupationStatus = (uint) occupation;

            uint status = timeStatus | typeStatus | sourceStatus | occupationStatus;

            // Truncation to 16 bits is lossless only while each value stays below 16.
            _status = (ushort)status;
        }

        public Time TimeFlag
        {
            get
            {
                uint timeStatus = _status;
                // The mask keeps only the 4-bit field after the shift; for 0x1512 this yields 1
                // (RealTime).
                timeStatus = (timeStatus>>12) & 0xF;

                return (Time) timeStatus;
            }
        }

        public Type TypeFlag
        {
            get 
            {
                uint typeStatus = _status;
                typeStatus = (typeStatus >> 8) & 0xF; // Clear out upper bits

                return (Type)typeStatus;
            }

            set
            {
                uint status = _status;
                // Clearing bits 8-11 before OR-ing keeps the old type from mixing with the new
                // one; the other three fields are preserved.
                status &= 0xFFFFF0FF; // Clear out current Type

                uint typeStatus = (uint) value;
                typeStatus <<= 8; // Move into position

                status |= typeStatus; // Put the new bits into our status

                _status = (ushort)status;
            }
        }

        public Source SourceFlag
        {
            get 
            { 
                uint sourceStatus = _status;
                sourceStatus = (sourceStatus >> 4) & 0xF; // Clear out upper bits

                return (Source)sourceStatus;
            }
        }

        public Occupation OccupationFlag
        {
            get
            {
                uint occupationStatus = _status;
                occupationStatus = occupationStatus & 0xF; // Clear out upper bits

                return (Occupation)occupationStatus;
            }
        }

        public static bool IsCarrier(Type type)
        {
            // Relies on enum order: every value from L1CarrierFloat upward is a carrier solution.
            return (type >= Type.L1CarrierFloat);
        }

        public static bool IsCode(Type type)
        {
            return (type == Type.L1Code || type == Type.L1L2Code);
        }

        public static bool IsL1(Type type)
        {
            return (type == Type.L1Code || type == Type.L1CarrierFloat || type == Type.L1CarrierFixed);
        }

        public static bool IsL1L2(Type type)
        {
            return (type == Type.L1L2Code || type == Type.L1L2CarrierFloat || type == Type.L1L2CarrierFixed);
        }

        /// <summary>
        /// Raw packed value, for storing or restoring a status as a whole; any 16-bit value is
        /// accepted without checks.
        /// </summary>
        public ushort Status
        {
            get
            {
                return _status;
            }

            set 
            {
                _status = value;
            }
        }
    }
}
