/*
 * Decodes one GSOF position-time record from a frame. A time-of-week, a week number and four
 * single-byte fields are read in order into a PositionTimeData value, stored in Data, and the
 * object is marked valid with the frame's timestamp. The two nested flag enums give bit names for
 * the raw flag bytes, and Clone copies the result through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 1
    /// It is the time stamp of the current epoch.
    /// </summary>
    public sealed class GSOFPositionTime : GSOFReceivedDataBase
    {
        /// <summary>
        /// Bit masks for the PositionFlags1 byte, with each member a single bit so that several can
        /// be set together.
        /// </summary>
        [Flags]
        public enum PositionFlags1 : byte
        {
            NewPosition = 1,
            ClockFix = 2,
            Position2D = 4,
            Position3D = 8,
            Reserved1 = 16,
            LeastSquares = 32,
            Reserved2 = 64,
            FilteredL1 = 128
        }

        /// <summary>
        /// Bit masks for the PositionFlags2 byte, tested with a bitwise AND or HasFlag after
        /// casting the raw byte.
        /// </summary>
        [Flags]
        public enum PositionFlags2 : byte
        {
            DGPSSolution = 1,
            CarrierSolution = 2,
            RTKFixedSolution = 4,
            SBASSolution = 4,
            OmniSTARSolution = 8,
            StaticSolution = 16,
            WARTKSolution = 32,
            LocationRTKSolution = 64,
            BeaconDGPSSolution = 128
        }

		/// <summary>
		/// Structure combining the data returned in this message.
		/// </summary>
        public struct PositionTimeData
        {
            public uint TimeOfWeekMS
            {
                get;
                set;
            }

            public ushort Week
            {
                get;
                set;
            }

            public byte SVsUsed
            {
                get;
                set;
            }

            /// <summary>
            /// Kept as a raw byte rather than the enum, so cast it to PositionFlags1 to test bits;
            /// for example, 9 has NewPosition (1) and Position3D (8) set.
            /// </summary>
            public byte PositionFlags1
            {
                get;
                set;
            }

            /// <summary>
            /// Also a raw byte, so cast it to PositionFlags2 to test bits; for example, 2 has only
            /// CarrierSolution set.
            /// </summary>
            public byte PositionFlags2
            {
                get;
                set;
            }

            public byte InitializationNumber
            {
                get;
                set;
            }
        }

        public PositionTimeData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFPositionTime from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFPositionTime(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionTime)
        {
            // Reads 4 + 2 + 1 + 1 + 1 + 1 = 10 bytes, and because the four one-byte reads share a
            // type, their order alone decides which field each byte lands in.
            try
            {
                PositionTimeData positionData = new PositionTimeData();
                positionData.TimeOfWeekMS = frame.GetUInt32Value();
                positionData.Week = frame.GetUInt16Value();
                positionData.SVsUsed = frame.GetValue();
                positionData.PositionFlags1 = frame.GetValue();
                positionData.PositionFlags2 = frame.GetValue();
                positionData.InitializationNumber = frame.GetValue();

                // Set after the last read, so a failed read leaves all fields at zero and the
                // catch skips MarkValid.
                Data = positionData;

                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                Log.Instance<GSOFPositionTime>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFPositionTime(this);
        }

        private GSOFPositionTime(GSOFPositionTime other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // Copies the whole struct by value, independent of the source.
            Data = other.Data;
        }
    }
}
