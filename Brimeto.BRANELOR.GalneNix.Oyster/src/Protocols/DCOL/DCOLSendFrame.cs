namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	using CoralReef;
	using Frame;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData;
	
	/// <summary>
	/// The class <see cref="DCOLSendFrame"/>
	/// </summary>
	public class DCOLSendFrame : FrameSendDataBase, IDCOLSendFrame
	{
	    private DCOLSendDataID _sendID;
        private bool _twoByteLength = false;
        private const uint _header = 0x0200;
        private const byte _footer = 0x03;

        public const int MinPacketSize = 6;

        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLSendFrame"/> class.
        /// </summary>
        public DCOLSendFrame()
		{
            Protocol = "DCOL";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DCOLSendFrame"/> class.
		/// </summary>
		/// <param name="frame">The frame.</param>
        public DCOLSendFrame(DCOLSendFrame frame)
            : base(frame)
		{
            Protocol = "DCOL";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DCOLSendFrame"/> class.
		/// </summary>
		/// <param name="id">The DCOL send Id.</param>
        public DCOLSendFrame(DCOLSendDataID id)
            : base(ByteOrderType.BigEndian)
		{
            Protocol = "DCOL";
			// The length width must be fixed before Initialise, because AddHeader reserves one or
			// two placeholder bytes from it.
			CheckLength(id);
			_sendID = id;
		}

        /// <summary>
        /// Initialise the frame
        /// Call before adding other bytes
        /// </summary>
        public void Initialise()
        {
            AddHeader();
        }

        /// <summary>
        /// Completes the frame
        /// </summary>
        public override void Complete()
        {
            // Don't do anything if the frame doesn't have some basic information (cmd identifier, payload length & checksum)
            if (Count < 4) return;

            int minSize = MinPacketSize;
            if (_twoByteLength)
            {
                ++minSize;
            }
            // The length counts payload bytes only. Example: header 0x02 0x00, ID and one length
            // byte plus 3 payload bytes gives Count 7, so len = 7 - 4 = 3.
            int len = Count - (minSize - 2);

            if (_twoByteLength)
            {
                // The two-byte length is written big-endian at indices 3 and 4, overwriting the
                // placeholders.
                Store().SetValue((byte)(len >> 8), 3);
                Store().SetValue((byte)(len & 0xFF), 4);
            }
            else
            {
                // With one length byte, a payload over 255 bytes wraps silently.
                Store().SetValue((byte)(len), 3);
            }

            // The checksum has to follow the length write so that it covers the final length
            // value.
            AddChecksum();
            FrameAccessor.Add(this, _footer);

            base.Complete();
        }

       /// <summary>
		/// Gets a copy of the frame
		/// </summary>
		public override object Clone()
		{
			return new DCOLSendFrame(this);
		}

        /// <summary>
		/// Adds the header.
		/// </summary>
		private void AddHeader()
		{
			// The header is sent high byte first: 0x02, then 0x00.
			FrameAccessor.Add(this, (byte)(_header >> 8));
			FrameAccessor.Add(this, (byte)(_header & 0xFF));
			FrameAccessor.Add(this, (byte)_sendID);

            // Payload Length, 16 bit only with option key
            FrameAccessor.Add(this, (byte)0x00); // Place holder
            if (_twoByteLength)
            {
                FrameAccessor.Add(this, (byte)0x00); // Place holder
            }
		}

		/// <summary>
		/// Adds a checksum
		/// </summary>
        private void AddChecksum()
		{
			// Checksum - skip the start byte
			var checksum = Checksums.SimpleAdditive(Store(), 1, Count - 1, false);
			// Keeps only the low byte of the additive sum. Example: a sum of 0x1A3 is sent as
			// 0xA3.
			checksum %= 256;
			FrameAccessor.Add(this, (byte) checksum);
		}

        /// <summary>
        /// Checks that the extra byte is added for option keys
        /// </summary>
        /// <param name="id"></param>
		private void CheckLength(DCOLSendDataID id)
		{
            switch (id)
            {
                case DCOLSendDataID.OptionKeyOperation:
                    _twoByteLength = true;
                    break;
                default:
                    break;
            }
		}
	}
}
