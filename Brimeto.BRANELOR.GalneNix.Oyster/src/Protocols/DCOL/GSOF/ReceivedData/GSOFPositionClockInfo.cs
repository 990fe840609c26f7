/*
 * Decodes one GSOF clock record from a frame into a ClockInfoData value, which holds a flags byte
 * and two doubles. It then marks the object valid with the frame's timestamp, and Clone copies the
 * result through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 33
    /// It is a combination of the receiver clock offset and frequency offset.
    /// </summary>
    public sealed class GSOFPositionClockInfo : GSOFReceivedDataBase
    {
		/// <summary>
		/// Structure combining the data returned in this message.
		/// </summary>
        public struct ClockInfoData
        {
            /// <summary>
            /// Kept as a raw byte, and its bits are not interpreted in this class.
            /// </summary>
            public byte Flags
            {
                get;
                set;
            }

            public double ClockOffset
            {
                get;
                set;
            }

            public double FrequencyOffset
            {
                get;
                set;
            }
        }

        public ClockInfoData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFPositionClockInfo from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFPositionClockInfo(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.PositionClockInfo)
        {
            // Reads 1 + 8 + 8 = 17 bytes in this order, and swapping the two GetDoubleValue calls
            // would compile but exchange clock and frequency offsets.
            try
            {
                ClockInfoData clockInfo = new ClockInfoData();
                clockInfo.Flags = frame.GetValue();
                clockInfo.ClockOffset = frame.GetDoubleValue();
                clockInfo.FrequencyOffset = frame.GetDoubleValue();

                // Data is published only after all three reads succeed, so on failure it keeps its
                // all-zero default and the catch logs without marking the object valid.
                Data = clockInfo;

                base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                Log.Instance<GSOFPositionClockInfo>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFPositionClockInfo(this);
        }

        private GSOFPositionClockInfo(GSOFPositionClockInfo other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // The struct assignment copies all three fields by value.
            Data = other.Data;

        }
    }
}
