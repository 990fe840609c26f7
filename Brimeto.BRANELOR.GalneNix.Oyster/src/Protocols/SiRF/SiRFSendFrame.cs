using System;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Implements ISiRFSendFrame to build a complete SiRF data frame from individual
    /// bytes of data for sending to the receiver.
    /// </summary>
    public class SiRFSendFrame : FrameSendDataBase, ISiRFSendFrame
    {
        #region Constants.
        /// <summary> Minimum length of an SiRF data packet </summary>
        public const int MinPacketSize = 9;
        /// <summary> SiRF Frame "overhead" </summary>
        public const int FrameSize = 4;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SiRFSendFrame()
        {
            Protocol = "SiRF";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="frame">SiRFSendFrame</param>
        public SiRFSendFrame(SiRFSendFrame frame)
            : base(frame)
        {
            Protocol = "SiRF";
        }

        /// <summary>
        /// Constructor designed to initialise the frame for OutputReceiver calls.
        /// </summary>
        /// <param name="id">Send ID</param>
        public SiRFSendFrame(SiRFSendDataID id)
            : base(ByteOrderType.BigEndian)
        {
            Protocol = "SiRF";
            _sendID = id;
        }
        #endregion

        #region IFrameSend Implementation
        /// <summary>
        /// Initialise the frame.
        /// </summary>
        /// <remarks>
        /// Disallows using a constructor plus an Initialise().
        /// </remarks>
        public void Initialise()
        {
            AddHeader();
        }

        /// <summary>
        /// Completes the frame - appends the Checksum and Terminator, and sets the payload length indication
        /// </summary>
        /// <remarks>
        /// Note call to base.Complete forces a publish.
        /// </remarks>
        public override void Complete()
        {
            // INV: Payload length can never be > 65535.
            ushort tmp = (ushort)(Count - FrameSize);

            // Set the length back in the frame - the length doesn't include the CRC or Terminator
            Store().SetValue((byte)(tmp >> 8), 2);
            Store().SetValue((byte)(tmp & 0xFF), 3);

            // The checksum must be added after the length is written back, because it covers bytes
            // from index 4 onwards.
            AddChecksum();

            // Add the terminator
            FrameAccessor.Add(this, (byte)0xB0);
            FrameAccessor.Add(this, (byte)0xB3);

            // Frames shorter than the minimum (9 bytes, which is 8 bytes of framing plus an ID)
            // are never published.
            if(Count < MinPacketSize) return;
            
            base.Complete();
        }

        /// <summary>
        /// @see ICloneable
        /// </summary>
        /// <returns>Cloned immutable SiRFSendFrame</returns>
        public override object Clone()
        {
            return new SiRFSendFrame(this);
        }
        #endregion

        #region Private Helpers
        private void AddHeader()
        {
        	// SiRF data frames must start STX1, STX2, and Length(2).
            FrameAccessor.Add(this, (byte)0xA0);		// STX1 
            FrameAccessor.Add(this, (byte)0xA2);		// STX2
            // Reserves two bytes for the length, which Complete fills in later.
            FrameAccessor.Add(this, (ushort)0);	// payload length
            FrameAccessor.Add(this, (byte)_sendID);
        }

        private void AddChecksum()
        {
            // The sum covers only the ID and payload, at index 4 for Count minus 4 bytes; for
            // example ID 0x84 alone gives a checksum of 0x0084.
            int checksum = Checksums.SimpleAdditive(Store(), FrameSize, Count - FrameSize, false);
            FrameAccessor.Add(this, (byte)(checksum >> 8));
            FrameAccessor.Add(this, (byte)(checksum & 0xFF));
         }
        #endregion

        #region Fields
        private SiRFSendDataID _sendID;
        #endregion
    }
}
