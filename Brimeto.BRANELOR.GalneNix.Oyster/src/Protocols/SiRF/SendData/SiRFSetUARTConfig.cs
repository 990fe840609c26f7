/*
 * Builds the send frame that sets the settings of two UART ports. The constructor stores protocol,
 * baud rate, data bits, stop bits and parity for port 0 and port 1 as raw values. BuildFrame
 * writes them as two per-port groups followed by two fixed runs of constant values, and Clone
 * copies every field through a private constructor so the copy produces the same payload.
 */
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    public sealed class SiRFSetUARTConfig : SiRFSendDataBase
    {
        #region SerialParity enum

        /// <summary>
        /// This enum is private, so code outside the class cannot name it. Members after None take
        /// the next values, Odd 1 and Even 2, while the parity fields themselves are plain bytes.
        /// </summary>
        private enum Parity
        {
            None = 0x00,
            Odd,
            Even
        }

        #endregion

        #region ReceiverProtocol enum

        public enum ReceiverProtocol
        {
            /// <summary>
            /// Implicit numbering gives SiRF 0, NMEA 1, ASCII 2, RTCM 3, User 4 and None 5; a
            /// caller casts one of these to byte for either protocol argument.
            /// </summary>
            SiRF = 0x00,
            NMEA,
            ASCII,
            RTCM,
            User,
            None
        }

        #endregion

        #region Fields

        private byte _port0Protocol;
        /// <summary>
        /// Baud rates are the only uint fields, so a rate such as 115200, which does not fit in a
        /// byte, is kept whole.
        /// </summary>
        private uint _port0BaudRate;
        private byte _port0DataBits;
        private byte _port0StopBits;
        private byte _port0Parity;
        private byte _port1Protocol;
        private uint _port1BaudRate;
        private byte _port1DataBits;
        private byte _port1StopBits;
        private byte _port1Parity;

        #endregion

        public SiRFSetUARTConfig(byte port0Protocol, uint port0BaudRate,
            byte port0DataBits, byte port0StopBits, byte port0Parity,
            byte port1Protocol, uint port1BaudRate, byte port1DataBits,
            byte port1StopBits, byte port1Parity)
            : base(SiRFSendDataID.SetUARTConfig)
        {
            _port0Protocol = port0Protocol;
            _port0BaudRate = port0BaudRate;
            _port0DataBits = port0DataBits;
            _port0StopBits = port0StopBits;
            _port0Parity = port0Parity;
            _port1Protocol = port1Protocol;
            _port1BaudRate = port1BaudRate;
            _port1DataBits = port1DataBits;
            _port1StopBits = port1StopBits;
            _port1Parity = port1Parity;
        }

        /// <summary>
        /// Create a copy of this SetUARTConfig.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFSetUARTConfig(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // A constant 0 precedes the port 0 fields, and a constant 1, after two zero bytes,
            // precedes the port 1 fields; each group is protocol, baud rate, data bits, stop bits
            // and parity, then two zero bytes.
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, _port0Protocol);
            FrameAccessor.Add(frame, _port0BaudRate);
            FrameAccessor.Add(frame, _port0DataBits);
            FrameAccessor.Add(frame, _port0StopBits);
            FrameAccessor.Add(frame, _port0Parity);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 1);
            FrameAccessor.Add(frame, _port1Protocol);
            FrameAccessor.Add(frame, _port1BaudRate);
            FrameAccessor.Add(frame, _port1DataBits);
            FrameAccessor.Add(frame, _port1StopBits);
            FrameAccessor.Add(frame, _port1Parity);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            // From here on nothing depends on a field: the same nine values (0xFF, 0x05, 0x05, a
            // uint zero and five zero bytes) are written twice, so every instance emits an
            // identical tail.
            FrameAccessor.Add(frame, (byte) 0xFF);
            FrameAccessor.Add(frame, (byte) 0x05);
            FrameAccessor.Add(frame, (byte) 0x05);
            FrameAccessor.Add(frame, (uint) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0xFF);
            FrameAccessor.Add(frame, (byte) 0x05);
            FrameAccessor.Add(frame, (byte) 0x05);
            FrameAccessor.Add(frame, (uint) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
            FrameAccessor.Add(frame, (byte) 0x00);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFSetUARTConfig(SiRFSetUARTConfig other)
            : base(other)
        {
            // Copies all ten port fields; a field added later must be copied here too, or a clone
            // would send its default value instead.
            _port0Protocol = other._port0Protocol;
            _port0BaudRate = other._port0BaudRate;
            _port0DataBits = other._port0DataBits;
            _port0StopBits = other._port0StopBits;
            _port0Parity = other._port0Parity;
            _port1Protocol = other._port1Protocol;
            _port1BaudRate = other._port1BaudRate;
            _port1DataBits = other._port1DataBits;
            _port1StopBits = other._port1StopBits;
            _port1Parity = other._port1Parity;
        }

        #endregion
    }
}
