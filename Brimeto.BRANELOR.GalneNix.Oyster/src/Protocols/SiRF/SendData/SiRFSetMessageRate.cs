/*
 * Builds the send frame that sets an output message rate. The constructor stores a send-now flag,
 * a message ID and an interval as raw bytes, BuildFrame writes those three followed by four
 * constant zero bytes, and Clone copies them through a private constructor.
 */
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    public sealed class SiRFSetMessageRate : SiRFSendDataBase
    {
        #region SendNow enum

        public enum SendNow
        {
            No = 0x00,
            /// <summary>
            /// The constructor takes a byte, so callers pass (byte)SendNow.Yes, which is 1; any
            /// other byte is stored without checking.
            /// </summary>
            Yes = 0x01
        }

        #endregion

        #region Fields

        private byte _sendNow;
        private byte _msgID;
        private byte _interval;

        #endregion

        public SiRFSetMessageRate(byte sendNow, byte msgID, byte interval)
            : base(SiRFSendDataID.SetMessageRate)
        {
            _sendNow = sendNow;
            _msgID = msgID;
            _interval = interval;
        }

        /// <summary>
        /// Create a copy of this SetMessageRate.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFSetMessageRate(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            FrameAccessor.Add(frame, _sendNow);
            FrameAccessor.Add(frame, _msgID);
            FrameAccessor.Add(frame, _interval);
            // Four zero bytes follow the three fields, giving seven one-byte entries per payload;
            // dropping them changes the payload length.
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)0);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFSetMessageRate(SiRFSetMessageRate other)
            : base(other)
        {
            _sendNow = other._sendNow;
            _msgID = other._msgID;
            _interval = other._interval;
        }

        #endregion
    }
}
