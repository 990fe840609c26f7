/*
 * Rebuilds SiRF binary frames one byte at a time with a state machine that steps through start
 * bytes, length, ID, payload, checksum and end bytes. Each Build call stores accepted bytes
 * through the base class and keeps a running sum of the ID and payload bytes to check against the
 * received checksum. Any unexpected byte resets the whole frame and returns a failure state. After
 * the final 0xB3 byte, Complete is called on the base. The parse position and running sums live in
 * private fields that Reset clears and the copy constructor carries over.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Extends FrameReceivedDataBase to handle the SiRF frame
    /// </summary>
    public class SiRFReceivedFrame : FrameReceivedDataBase, ISiRFReceivedFrame
    {
        #region Constants.
        /// <summary> Minimum length of an SiRF data packet </summary>
        public const int MinPacketSize = 9;
        /// <summary> SiRF Frame "overhead" </summary>
        public const int FrameSize = 4;
        #endregion

        #region ExpectedToken enum
        //The tokens we expect the data to have
        private enum ExpectedToken { STX1, STX2, Length1, Length2, ID, Payload, Checksum1, Checksum2, ETX1, ETX2 }
        #endregion

        #region Constructors
        /// <summary>
        /// SiRFReceivedFrame constructor - Creates a new SiRFReceivedFrame instance.
        /// </summary>
        public SiRFReceivedFrame()
            : base(Brimeto.BRANELOR.GalneNix.CoralReef.ByteOrderType.BigEndian)
        {
            // Multi-byte fields are read big-endian: the high length and checksum bytes are
            // shifted left by 8 before the low byte is added.
            Protocol = "SiRF";
        }

        /// <summary>
        /// SiRFReceivedFrame constructor - Creates a new SiRFReceivedFrame instance from another.
        /// </summary>
        protected SiRFReceivedFrame(SiRFReceivedFrame other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Carries over the parse position and running sums, so the copy expects the same next
            // token as the original.
            _parseState = other._parseState;
            _payloadLength = other._payloadLength;
            _checksum = other._checksum;
            _sumOfBytes = other._sumOfBytes;
            _packetID = other._packetID;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resets the SiRFReceivedFrame.  If a frame is not complete the
        /// frame is reset and parsing will start again.
        /// </summary>
        public override void Reset()
        {
            // Returning to STX1 means the next byte must be 0xA0 before anything else is stored.
            _parseState = ExpectedToken.STX1;
            _payloadLength = 0;                 // invalid
            _checksum = 0;
            _sumOfBytes = 0;
            _packetID = 0;                      // invalid
            base.Reset();
        }

        /// <summary>
        /// Builds a frame from a single byte of data (@see IFrameData)
        /// </summary>
        /// <param name="data">Data</param>
        /// <returns>Frame State</returns>
        public override FrameReceivedState Build(byte data)
        {
            // Stays ValidData unless a case rejects the byte; a completed frame also returns
            // ValidData.
            FrameReceivedState state = FrameReceivedState.ValidData;

            switch(_parseState)
            {
                case ExpectedToken.STX1:
                    // The frame must be empty when a new start byte arrives, because every failure
                    // path calls Reset.
                    CheckState(0 == Count, "Frame should be empty for STX1");
                    if(data == 0xA0)
                    {
                        Add(data);
                        _parseState = ExpectedToken.STX2;
                        _sumOfBytes = 0;
                    }
                    else
                    {
                        // A non-matching byte is dropped, so bytes before a frame start are
                        // skipped one at a time.
                        Reset();
                        state = FrameReceivedState.InvalidData;
                    }
                    break;
                case ExpectedToken.STX2:
                    if(data == 0xA2)
                    {
                        Add(data);
                        _parseState = ExpectedToken.Length1;
                    }
                    else
                    {
                        Reset();
                        state = FrameReceivedState.InvalidData;
                    }
                    break;
                case ExpectedToken.Length1:
                    Add(data);
                    // The high length byte must be zero, so only payload lengths 0 to 255 get past
                    // this state.
                    _payloadLength = data << 8;
                    if(_payloadLength == 0)
                        _parseState = ExpectedToken.Length2;
                    else
                    {
                        Reset();
                        state = FrameReceivedState.InvalidLength;
                        CheckState(false, "Frame length too large");
                    }
                    break;
                case ExpectedToken.Length2:
                    CheckState(0 != Count, "Unexpected empty frame for Length2");
                    Add(data);
                    // The checksum covers only the bytes from the ID onward, so the sum is cleared
                    // before the ID arrives.
                    _sumOfBytes = 0;
                    _payloadLength += data;
                    PayloadLength = _payloadLength;
                    // Count is 4 here (two start bytes, two length bytes), so this is 0 < length
                    // and passes for any length of one or more.
                    if(Count - 4 < _payloadLength)
                        _parseState = ExpectedToken.ID;
                    else
                    {
                        // This branch is reached only when the length is zero, because Count is 4
                        // here.
                        Reset();
                        state = FrameReceivedState.InvalidLength;
                        CheckState(false, "Payload length data too small");
                    }
                    break;
                case ExpectedToken.ID:
                    CheckState(0 != Count, "Unexpected empty frame for ID");
                    Add(data);
                    _sumOfBytes += data;
                    ID = data;
                    // A length of 1 means the ID is the whole payload, and the parser goes
                    // straight to the checksum.
                    if(Count - 4 == _payloadLength)
                    {
                        _checksum = 0;
                        _parseState = ExpectedToken.Checksum1;
                    }
                    else
                    {
                        // For example, with a length of 3, Count is 5 after the ID, and 5 - 4 = 1
                        // is less than 3. PayloadStartIndex is then 5, the index of the first byte
                        // after the ID.
                        _parseState = ExpectedToken.Payload;
                        PayloadStartIndex = Count;
                    }
                    break;
                case ExpectedToken.Payload:
                    CheckState(0 != Count, "Unexpected empty frame for Payload");
                    Add(data);
                    _sumOfBytes += data;
                    // Continuing the example, the payload ends when Count reaches 7, because 7 - 4
                    // = 3.
                    if(Count - 4 == _payloadLength)
                    {
                        _checksum = 0;
                        _parseState = ExpectedToken.Checksum1;
                    }
                    break;
                case ExpectedToken.Checksum1:
                    CheckState(0 != Count, "Unexpected empty frame for Checksum1");
                    Add(data);
                    _checksum = data << 8;
                    _parseState = ExpectedToken.Checksum2;
                    break;
                case ExpectedToken.Checksum2:
                    CheckState(0 != Count, "Unexpected empty frame for Checksum2");
                    // The low byte is added to the shifted high byte, giving the 16-bit checksum
                    // to compare with the sum.
                    _checksum += data;
                    if(_checksum == _sumOfBytes)
                    {
                        // The second checksum byte is stored only after it matches, so a failing
                        // frame never keeps it.
                        Add(data);
                        _parseState = ExpectedToken.ETX1;
                    }
                    else
                    {
                        Reset();
                        state = FrameReceivedState.ChecksumMismatch;
                        CheckState(false, "Frame failed checksum validation");
                    }
                    break;
                case ExpectedToken.ETX1:
                    CheckState(0 != Count, "Unexpected empty frame for ETX1");
                    if(data == 0xB0)
                    {
                        Add(data);
                        _parseState = ExpectedToken.ETX2;
                    }
                    else
                    {
                        Reset();
                        state = FrameReceivedState.MissingTerminator;
                        CheckState(false, "Frame missing ETX1");
                    }
                    break;
                case ExpectedToken.ETX2:
                    CheckState(0 != Count, "Unexpected empty frame for ETX2");
                    if(data == 0xB3)
                    {
                        Add(data);
                        // At this point the frame holds 2 start bytes, 2 length bytes, the
                        // payload, 2 checksum bytes and 2 end bytes.
                        Complete();
                    }
                    else
                    {
                        Reset();
                        state = FrameReceivedState.MissingTerminator;
                        CheckState(false, "Frame missing ETX2");
                    }
                    break;
                default:
                    // Only reachable if _parseState holds a value outside the cases above; the
                    // frame is not reset here.
                    state = FrameReceivedState.InvalidData;
                    CheckState(false, "Invalid frame parse state");
                    break;
            }
            return state;
        }

        /// <summary>
        /// @see ICloneable
        /// </summary>
        /// <returns> An object that is a copy of the frame.</returns>
        public override object Clone()
        {
            return new SiRFReceivedFrame(this);
        }
        #endregion

        #region Fields
        /// <summary>
        /// Defaults to STX1, the first enum value, so a new instance starts by looking for the
        /// start byte.
        /// </summary>
        private ExpectedToken _parseState;

        private int _payloadLength;
        private int _checksum;
        /// <summary>
        /// Only compared with _checksum; no masking is applied, so a large sum must equal the
        /// 16-bit checksum exactly.
        /// </summary>
        private int _sumOfBytes;
        private byte _packetID;
        #endregion

        #region Private Helpers
        private void CheckState(bool stateOK, string msg)
        {
            // Messages are logged only once the base's count of completed frames is above zero,
            // which hides the noise of syncing to the stream.
            if(!stateOK && CompletedFramesCount > 0)
            {
                Log.Instance<SiRFReceivedFrame>(this).Debug("[SiRF] " + msg);
            }
        }
        #endregion
    }
}
