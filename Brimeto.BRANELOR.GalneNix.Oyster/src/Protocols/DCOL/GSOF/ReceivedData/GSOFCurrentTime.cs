/*
 * Decodes one GSOF current-time record from a received frame into a CurrentTimeData value. The
 * constructor reads four fields in wire order, stores them in Data and then marks the object valid
 * with the frame's timestamp. Clone goes through a private copy constructor that copies the base
 * state and then Data.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
    /// <summary>
    /// This class represents the GSOF sub type 6
    /// It is the receiver's time of the current epoch.
    /// </summary>
    public sealed class GSOFCurrentTime : GSOFReceivedDataBase
    {
        /// <summary>
        /// Structure combining the data returned in this message.
        /// </summary>
        public struct CurrentTimeData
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

            public ushort UTCOffsetSecs
            {
                get;
                set;
            }

            /// <summary>
            /// Kept as a raw byte, and none of its bits are decoded in this class.
            /// </summary>
            public byte Flags
            {
                get;
                set;
            }
        }

        public CurrentTimeData Data
        {
            get;
            private set;
        }
        //---------------------------------------------------------------------------------------
        // Constructs an object of GSOFCurrentTime from a frame.
        //---------------------------------------------------------------------------------------
        public GSOFCurrentTime(IGSOFReceivedFrame frame)
            : base(frame, GSOFReceivedDataID.CurrentTime)
        {
            // The four reads take 4 + 2 + 2 + 1 = 9 bytes, each continuing where the previous one
            // stopped, so their order must match the record layout.
            try
            {
               CurrentTimeData currentTimeData = new CurrentTimeData();
               currentTimeData.TimeOfWeekMS = frame.GetUInt32Value();
               currentTimeData.Week = frame.GetUInt16Value();
               currentTimeData.UTCOffsetSecs = frame.GetUInt16Value();
               currentTimeData.Flags = frame.GetValue();

               // Data is assigned only after every read has succeeded, so a failed read leaves it
               // at its all-zero default.
               Data = currentTimeData;
               
               base.MarkValid(frame.Timestamp);
            }
            catch (Exception ex)
            {
                // Errors raised inside the try are logged and swallowed, so MarkValid is skipped
                // and the unmarked object is still returned.
                Log.Instance<GSOFCurrentTime>(this).Error(ex.Message, ex);
            }
        }

        public override object Clone()
        {
            return new GSOFCurrentTime(this);
        }

        private GSOFCurrentTime(GSOFCurrentTime other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }

            // CurrentTimeData holds only value types, so this assignment copies every field and
            // the clone shares nothing with the source.
            Data = other.Data;

        }
    }
}
