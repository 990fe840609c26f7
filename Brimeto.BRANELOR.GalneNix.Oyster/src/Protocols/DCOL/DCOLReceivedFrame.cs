/*
 * Builds one DCOL frame a byte at a time: each received byte is passed to Build, which moves a
 * state machine through STX, status, ID, one or two length bytes, payload, checksum and ETX, and
 * reports whether that byte was accepted. ACK, NAK and LoginIncomplete arrive as single bytes and
 * complete a frame on their own. The running checksum, the payload length and the two-byte-length
 * flag persist between calls. Reset clears them, and it also runs whenever a frame is rejected.
 * PayloadLength is published only when the frame completes.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public class DCOLReceivedFrame : FrameReceivedDataBase, IDCOLReceivedFrame
    {
        private enum ExpectedToken
        {
            STX,
            Status,
            ID,
            Length1,
            Length2,
            Payload,
            Checksum,
            ETX
        }

        public const int HeaderSize = 4;
        public const int HeaderSizeExt = 5;
        public const int MinPacketSize = 6;

        private ExpectedToken _parseState;
        private const int MinFrameSize = 6;

        /// <summary>
        /// _frameSize is the frame size without payload: 6, or 7 when the length takes two bytes.
        /// Build uses it to tell where the payload ends.
        /// </summary>
        protected int _frameSize;
        protected int _payloadLength;
        /// <summary>
        /// Sum of every byte from Status through the last payload byte; the checksum byte must
        /// equal its low eight bits.
        /// </summary>
        protected int _sumOfBytes;

        protected byte _packetID;
        protected bool _twoByteLength;

        public DCOLReceivedFrame()
            : base(ByteOrderType.BigEndian)
        {
            Protocol = "DCOL";            
        }


        public override void Reset()
        {
            _parseState = ExpectedToken.STX;
            _payloadLength = 0;
            _sumOfBytes = 0;
            _packetID = 0;
            _twoByteLength = false;
            // PayloadLength is cleared too, so a rejected or restarted frame does not keep the
            // previous frame's length.
            PayloadLength = 0;

            base.Reset();
        }

        public override FrameReceivedState Build(byte data)
        {
            var state = FrameReceivedState.ValidData;

            switch (_parseState)
            {
                case ExpectedToken.STX:
                    // In this class CheckState only logs and never throws, so a failed check is
                    // reported but parsing goes on.
                    CheckState(0 == Count, "Frame should be empty for STX");
                    if (data == DCOLConstants.Markers.STX)
                    {
                        Add(data);
                        _parseState = ExpectedToken.Status;
                        // The STX itself is not part of the checksum.
                        _sumOfBytes = 0;
                    }
                    else if ((data == (byte)DCOLReceivedDataID.ACK)
                        || (data == (byte)DCOLReceivedDataID.NAK)
                        || (data == (byte)DCOLReceivedDataID.LoginIncomplete))
                    {
                        // These IDs are complete one-byte frames with no header, length or
                        // checksum, so the frame completes at once.
                        ID = data;
                        Add(data);
                        Complete();
                    }
                    else
                    {
                        // Any other byte outside a frame is dropped, and the parser keeps waiting
                        // for STX.
                        Reset();
                        state = FrameReceivedState.InvalidData;
                    }
                    break;

                case ExpectedToken.Status:		// ignore the status for now
                    CheckState(0 != Count, "Unexpected empty frame for Status");
                    Add(data);
                    // The status byte is not interpreted, but it still counts toward the checksum.
                    _sumOfBytes += data;
                    _parseState = ExpectedToken.ID;
                    break;

                case ExpectedToken.ID:
                    CheckState(0 != Count, "Unexpected empty frame for ID");
                    Add(data);
                    _sumOfBytes += data;
                    ID = data;
                    // The ID must be known before the length byte so that CheckLength can switch
                    // OptionKeyOperation frames to a two-byte length.
                    CheckLength(ID);
                    _parseState = ExpectedToken.Length1;
                    break;

                case ExpectedToken.Length1:
                {
                    CheckState(0 != Count, "Unexpected empty frame for Length1");
                    Add(data);
                    _sumOfBytes += data;
                    _payloadLength = data;
                    // STX, status, ID, one length byte, checksum and ETX make 6 bytes; the second
                    // length byte adds one more.
                    _frameSize = MinFrameSize;
                    if (_twoByteLength)
                    {
                            _frameSize++;
                        _parseState = ExpectedToken.Length2;
                    }
                    else if (_payloadLength == 0)
                        _parseState = ExpectedToken.Checksum;
                    else
                    {
                            _parseState = ExpectedToken.Payload;
                            // Count is 4 here (STX, status, ID, length), which is the index of the
                            // first payload byte.
                            PayloadStartIndex = Count;
                    }
                }
                    break;

                case ExpectedToken.Length2:
                    {
                        CheckState(0 != Count, "Unexpected empty frame for Length2");
                    Add(data);
                    _sumOfBytes += data;
                        // The length is big-endian, high byte first: bytes 0x01 then 0x2C give
                        // 300.
                        _payloadLength = (_payloadLength << 8) + data;
                        if (_payloadLength == 0)
                            _parseState = ExpectedToken.Checksum;
                        else
                        {
                            _parseState = ExpectedToken.Payload;
                            // Count is 5 here because of the extra length byte.
                            PayloadStartIndex = Count;
                        }
                    }
                    break;

                case ExpectedToken.Payload:
                    CheckState(0 != Count, "Unexpected empty frame for Payload");
                    Add(data);
                    _sumOfBytes += data;
                    // _frameSize - 2 equals the header bytes already added (4 or 5), so the
                    // difference counts payload bytes. With a one-byte length of 3, Count reaches
                    // 7 and 7 - 4 = 3, so the next byte is taken as the checksum.
                    if (Count - (_frameSize - 2) == _payloadLength)
                        _parseState = ExpectedToken.Checksum;
                    break;

                case ExpectedToken.Checksum:
                    {
                        CheckState(0 != Count, "Unexpected empty frame for Checksum");
                    Add(data);
                        // Example: status 0x00, ID 0x40, length 0x02 and payload 0x10, 0x20 sum to
                        // 0x72, so the checksum byte must be 0x72. A sum of 0x1A5 would need 0xA5.
                        if (data == (_sumOfBytes % (1 << 8)))
                        _parseState = ExpectedToken.ETX;
                        else
                        {
                            // After Reset, the rejected byte is not re-examined as a possible STX;
                            // scanning resumes with the next byte.
                            Reset();
                            state = FrameReceivedState.ChecksumMismatch;
                            CheckState(false, "Frame failed checksum validation");
                        }
                    }
                    break;

                case ExpectedToken.ETX:
                    {
                        CheckState(0 != Count, "Unexpected empty frame for ETX");
                        if (data == DCOLConstants.Markers.ETX)
                        {
                            Add(data);
                            // The length is published only after the terminator confirms the whole
                            // frame.
                            PayloadLength = _payloadLength;
                            Complete();
                        }
                        else
                        {
                            Reset();
                            state = FrameReceivedState.MissingTerminator;
                            CheckState(false, "Frame missing ETX");
                        }
                    }
                    break;

                default:
                    state = FrameReceivedState.InvalidData;
                    CheckState(false, "Invalid frame parse state");
                    break;
            }
            return state;
        }

        public override object Clone()
        {
            return new DCOLReceivedFrame(this);
        }

        protected DCOLReceivedFrame(DCOLReceivedFrame other) : base(other)
        {
            if (other == null) throw new ArgumentNullException("other");
            // The copy keeps a half-built frame's parse position and running sum, so the clone can
            // carry on from the next byte.
            _parseState = other._parseState;
            _payloadLength = other._payloadLength;

            _sumOfBytes = other._sumOfBytes;

            _packetID = other._packetID;
            _twoByteLength = other._twoByteLength;
        }

        protected virtual void CheckState(bool stateOK, string msg)
        {
            // A message is logged only when the check fails and at least one frame has already
            // completed, so failures before the first good frame are not logged.
            if (!stateOK && CompletedFramesCount > 0)
                Log.Instance(this).Debug("[DCOL] " + msg);
        }

        /// <summary>
        /// Only OptionKeyOperation sets the two-byte-length flag; other IDs leave it as it is, and
        /// only Reset clears it.
        /// </summary>
        private void CheckLength(byte packetID)
        {
            var dcolPacketID = (DCOLReceivedDataID)packetID;
            switch (dcolPacketID)
            {
                case DCOLReceivedDataID.OptionKeyOperation:
                    _twoByteLength = true;
                    break;
            }
        }
    }
}
