using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    //---------------------------------------------------------------------------
    // This class represents the GSOF sub types 34/44/67/90/91/115
    // It is a list of satellites that are in view of the receiver.
    //---------------------------------------------------------------------------
    public sealed class GSOFAllSVDetailedInfoMP : GSOFReceivedDataBase
    {
        //---------------------------------------------------------------------------
        // BitMasks
        //---------------------------------------------------------------------------
        [Flags]		
        public enum SVFlags1 : byte
        {
            /// <summary>
            /// Same bit layout as the other all-SV record; each bit is independent.
            /// </summary>
            AboveHorizon = 0x01, 			// [UTM0005546] SV is above the horizon
            TryingToTrack = 0x02,			// Receiver is trying to track this SV
            TrackingOnL1G1 = 0x04,			// Receiver is tracking this SV on L1 or G1
            TrackingOnL2G2 = 0x08,			// Receiver is tracking this SV on L2 or G2
            TrackedAtBaseOnL1G1 = 0x10,		// Base station is reporting tracking this SV on L1 or G1
            TrackedAtBaseOnL2G2 = 0x20,		// Base station is reporting tracking this SV on L2 or G2
            UsedInPosition = 0x40,			// Receiver used this SV in the last valid fix
            UsedInRTK = 0x80,				// Receiver used this SV in the last DGPS/RTK messages
        }

        //---------------------------------------------------------------------------
        // BitMasks
        //---------------------------------------------------------------------------
        [Flags]
        public enum SVFlags2 : byte
        {
            TrackingPCodeOnL1 = 0x01,				// Tracking PCode on L1/G1/saif_L1
            TrackingPCodeOnL2 = 0x02,				// Tracking PCode on L2/G2
            TrackingCSOnL2 = 0x04,					// Tracking C/S on L2/G2
            TrackingOnL5 = 0x08,					// Tracking L5 or E5

            TrackingPCodeOnG1 = 0x01,				// GLONASS P code on G1
            TrackingPCodeOnG2 = 0x02,				// GLONASS P code on G2
            GLONASSisM = 0x04,						// GLONASS is M
            GLONASSisK = 0x08,						// GLONASS is K

            TrackingPCodeOnE1 = 0x01,				// Galileo P Code on E1
            TrackingPCodeOnE5A = 0x02,				// Galileo P Code on E5A
            TrackingPCodeOnE5B = 0x04,				// Galileo P Code on E5B
            TrackingPCodeOnE5AltBOC = 0x08,			// Galileo P Code on E5 AltBOC

            TrackingPCodeOnL1CA = 0x01,				// QZSS Tracking PCode on L1ca
            TrackingPCodeOnL1CBOC = 0x02,			// QZSS Tracking PCode on L1CBOC
            TrackingPCodeOnL1SAIF = 0x04,			// QZSS Tracking PCode on L1SAIF
            TrackingPCodeOnL2C = 0x08,				// QZSS Tracking PCode on L2C
            TrackingPCodeOnL5 = 0x10,				// QZSS Tracking PCode on L5
            TrackingPCodeOnLEX = 0x20				// QZSS Tracking PCode on LEX
        }

        /// <summary>
        /// Immutable per-satellite record; argument order matches the frame read order used below.
        /// </summary>
        public sealed class SVEntry
        {
            public SVEntry(byte prn, byte system, byte flags1, byte flags2, sbyte elevation, ushort azimuth, byte snrL1x4, byte snrL2x4 , byte snrL5x4)
            {															   
                PRN = prn;
                System = system;
                Flags1 = flags1;
                Flags2 = flags2;
                Elevation = elevation;
                Azimuth = azimuth;
                SNRL1x4 = snrL1x4;
                SNRL2x4 = snrL2x4;
                SNRL5x4 = snrL5x4;
            }

            public byte PRN
            {
                get;
                private set;
            }

            public byte System
            {
                get;
                private set;
            }

            public byte Flags1
            {
                get;
                private set;
            }

            public byte Flags2
            {
                get;
                private set;
            }

            public sbyte Elevation
            {
                get;
                private set;
            }

            public ushort Azimuth
            {
                get;
                private set;
            }

            public byte SNRL1x4
            {
                get;
                private set;
            }

            public byte SNRL2x4
            {
                get;
                private set;
            }

            public byte SNRL5x4
            {
                get;
                private set;
            }
        }

        //---------------------------------------------------------------------------
        // Structure combining the data returned in this message.
        //---------------------------------------------------------------------------
        public struct DetailedSVData
        {
            public byte PageInfo
            {
                get;
                set;
            }

            public ReadOnlyCollection<SVEntry> SVEntries
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Owned list behind the read-only wrapper in Data.SVEntries.
        /// </summary>
        private List<SVEntry> _svEntries;

        public DetailedSVData Data
        {
            get;
            private set;
        }

        //-------------------------------------------------------------------------------------
        // Constructs an object of this class from a frame.
        //-------------------------------------------------------------------------------------
        public GSOFAllSVDetailedInfoMP(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.AllSVDetailedInfoMP)
        {
            try
            {
                // Built locally and assigned at the end, so Data stays default if any read throws.
                DetailedSVData data;

                // The first byte is read and discarded only to move past it; removing this read
                // would shift every later field by one byte.
                frame.GetValue();

                byte pageInfo = frame.GetValue();
                
                // Zero gives an empty SVEntries list with the record still marked valid.
                byte svCount = frame.GetValue();

                _svEntries = new List<SVEntry>();

                SVEntry entry = null;

                // Each entry takes nine reads in this fixed order; a short frame throws here and
                // the whole record stays not valid.
                for (int i = 0; i < svCount; i++)
                {				
                    entry = new SVEntry(frame.GetValue(),
                        frame.GetValue(),
                        frame.GetValue(),
                        frame.GetValue(),
                        frame.GetSByteValue(),
                        frame.GetUInt16Value(),
                        frame.GetValue(),
                        frame.GetValue(),
                        frame.GetValue());
                    
                    _svEntries.Add(entry);
                }

                data = new DetailedSVData();
                data.PageInfo = pageInfo;
                data.SVEntries = new ReadOnlyCollection<SVEntry>(_svEntries);

                // Data is a struct, so assigning it copies PageInfo and the collection reference
                // in one step.
                Data = data;
				
                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown; check validity before using Data.
                Log.Instance<GSOFAllSVDetailedInfoMP>(this).Error(ex.Message, ex);
            }
        }

        //-----------------------------------------------------------------------------------------
        // Creates a deep copy of this object.
        //-----------------------------------------------------------------------------------------
        public override object Clone()
        {
            return new GSOFAllSVDetailedInfoMP(this);
        }

        //-----------------------------------------------------------------------------------------
        // Creates a deep copy of the given object.
        //-----------------------------------------------------------------------------------------
        private GSOFAllSVDetailedInfoMP(GSOFAllSVDetailedInfoMP other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // A new list is built, but the immutable SVEntry objects are shared with the source.
            _svEntries = other._svEntries == null ? null : new List<SVEntry>(other._svEntries);

            DetailedSVData data = new DetailedSVData();
            data.PageInfo = other.Data.PageInfo;
            data.SVEntries = other.Data.SVEntries == null ? null : new ReadOnlyCollection<SVEntry>(_svEntries);

            Data = data;
        }
    }
}
