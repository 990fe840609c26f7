using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to set the main serial port settings.
    /// </summary>
    public sealed class SiRFSetMainSerialPort : SiRFSendDataBase
    {
        private uint _baudRate;
        private byte _dataSize;
        private byte _parity;

        /// <summary>
        /// Values are passed through without validation; the baud rate is sent as a four-byte word.
        /// </summary>
        public SiRFSetMainSerialPort(uint baudRate, byte dataSize, byte parity)
            : base(SiRFSendDataID.SetMainSerialPort)
        {
            _baudRate = baudRate;
            _dataSize = dataSize;
            _parity = parity;
        }

        /// <summary>
        /// Create a copy of this SetMainSerialPort.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFSetMainSerialPort(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            FrameAccessor.Add(frame, _baudRate);
            FrameAccessor.Add(frame, _dataSize);
            // A constant 1 is always written between data size and parity; callers cannot set it.
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _parity);
            // Trailing zero byte completes the fixed-length payload.
            FrameAccessor.Add(frame, (byte)0);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFSetMainSerialPort(SiRFSetMainSerialPort other)
            : base(other)
        {
            _baudRate = other._baudRate;
            _dataSize = other._dataSize;
            _parity = other._parity;
        }

        #endregion
    }
}
