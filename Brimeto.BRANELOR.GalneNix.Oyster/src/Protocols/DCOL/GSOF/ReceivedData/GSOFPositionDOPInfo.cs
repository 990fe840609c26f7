/*
 * Decodes one GSOF dilution-of-precision record from a frame. Four single-precision values are
 * read in order, widened to double and stored in a DOPInfoData value, and the object is then
 * marked valid with the frame's timestamp. Clone copies the result through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 5
    /// It is a combination of PDOP, HDOP, VDOP, and TDOP.
    /// </summary>
    public sealed class GSOFPositionDOPInfo : GSOFReceivedDataBase
    {
        /// <summary>
        /// Structure combining the data returned in this message.
        /// </summary>
        public struct DOPInfoData
        {
            /// <summary>
            /// Stored as a double but filled from a single-precision read, so it carries only float
            /// precision.
            /// </summary>
            public double PDOP
            {
                get;
                set;
            }

            public double HDOP
            {
                get;
                set;
            }

            public double VDOP
            {
                get;
                set;
            }

            public double TDOP
            {
                get;
                set;
            }
        }

        public DOPInfoData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFPositionDOPInfo from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFPositionDOPInfo(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionDOPInfo)
        {
            // Reads four 4-byte singles, 16 bytes in all, in PDOP, HDOP, VDOP, TDOP order, and
            // that order must match the record.
            try
            {
                DOPInfoData dopInfoData = new DOPInfoData();
                // Widening float to double is exact: 1.5f becomes 1.5, while 0.1f becomes about
                // 0.10000000149 rather than 0.1.
                dopInfoData.PDOP = frame.GetSingleValue();
                dopInfoData.HDOP = frame.GetSingleValue();
                dopInfoData.VDOP = frame.GetSingleValue();
                dopInfoData.TDOP = frame.GetSingleValue();
                // Assigned after all the reads, so a failed read leaves every DOP at zero and the
                // catch skips MarkValid.
                Data = dopInfoData;

                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                Log.Instance<GSOFPositionDOPInfo>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFPositionDOPInfo(this);
        }

        private GSOFPositionDOPInfo(GSOFPositionDOPInfo other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // Copies the whole struct by value.
            Data = other.Data;

        }
    }
}
