/*
 * Assembles one NMEA sentence byte by byte and then reads comma-separated fields back out of the
 * finished bytes. Build drives a state machine through start marker, sentence ID, parameters,
 * checksum digits, carriage return and line feed, and it keeps a running XOR of the ID and
 * parameter bytes. The frame is marked complete only when that XOR equals the two hex digits after
 * '*' and a line feed follows the carriage return. Any unexpected byte resets both the parser
 * fields and the base frame, and Build returns a state that says why. FieldCount and GetField
 * rescan the stored bytes as ASCII on every call.
 */
using System;
using System.Diagnostics;
using System.Text;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
  public class NMEAReceivedFrame : FrameReceivedDataBase, INMEAReceivedFrame {
    #region Public Properties

    /// <summary>
    /// Counts the commas in the stored text, so "$GPGLL,a,b*1C\r\n" gives 2. A comma in the last
    /// position is still counted before the loop ends.
    /// </summary>
    public byte FieldCount {
      get {
        string s = Encoding.ASCII.GetString(Store(), 0, Count);
        int count = 0;
        int pos = -1;
        int start = 0;

        do {
          pos = s.IndexOf(',', start);
          if (-1 != pos) {
            start = pos + 1;
            // Stops the search once the comma just found is the final character, because there is
            // nothing left to search.
            if (start > s.Length - 1) {
              pos = -1;
            }
            ++count;
          }
        } while (-1 != pos);

        return (byte)count;
      }
    }

    #endregion Public Properties


    /// <summary>
    /// Parse states of Build, in the order a well-formed sentence moves through them.
    /// </summary>
    private enum ExpectedToken {
      SOS,
      SentenceID,
      Parameters,
      Checksum,
      EOS,
    }

    #region Construction and Setup

    public NMEAReceivedFrame() : base(ByteOrdering.SystemOrder) {
      Protocol = "NMEA";
    }

    /// <summary>
    /// Wraps bytes that were already captured. The parser fields keep their default values, so the
    /// parse state is SOS, and Build is not involved.
    /// </summary>
    public NMEAReceivedFrame(byte[] store) : base(ByteOrdering.SystemOrder) {
      // Only the base state is cleared here; this class's Reset override is not called.
      base.Reset();

      Protocol = "NMEA";

      // add storage to the frame and copy the data into it...
      AddStorage(store.Length);
      store.CopyTo(Store(), 0);
    }

    #endregion

    /// <summary>
    /// Initialises the NMEA frame to its default (ready) state. 
    /// </summary>
    public override void Reset() {
     
      // Returns the parser to waiting for '$' and clears the checksum so that bytes from an
      // abandoned sentence don't affect the next one.
      _parseState = ExpectedToken.SOS;
      _sentenceLength = 0;
      _checksum = 0;
      _checksumLength = 0;
      _expectedChecksum = 0;

      base.Reset();
    }

    #region NMEA Frame Build Method

    /// <summary>
    /// Provides a method for building an NMEA frame
    /// from the NMEA conversion process/    
    /// </summary>
    /// <param name="data">
    /// The next data item for the frame under construction.
    /// </param>
    public override FrameReceivedState Build(byte data) {
      // ValidData is returned for every byte that is accepted, including the final line feed that
      // completes the frame.
      FrameReceivedState state = FrameReceivedState.ValidData;

      switch (_parseState) {
        case ExpectedToken.SOS:
          CheckState(0 == Count, "Frame should be empty for SOS");
          
          // The '$' is stored but not included in the checksum.
          if ('$' == data) {
            Add(data);
            
            _parseState = ExpectedToken.SentenceID;
          } else {
            Reset();
            state = FrameReceivedState.InvalidData;
          }
          break;
        case ExpectedToken.SentenceID:
          CheckState(0 != Count, "Unexpected Empty Frame for SentenceID");
          
          if (IsValidForSentenceID(data)) {
            // Checksum bytes start with the ID characters. For "$A,B*", the XOR is 0x41 ^ 0x2C ^
            // 0x42 = 0x2F.
            _checksum = (byte)(_checksum ^ data);
            
            Add(data);
            
            _sentenceLength++;
          }
          else if (',' == data) {
            _checksum = (byte)(_checksum ^ data);
            
            Add(data);
            
            _parseState = ExpectedToken.Parameters;
            
            // Records the index of the first parameter byte, which is the position just after the
            // comma that ends the sentence ID.
            PayloadStartIndex = Count;
          }
          else {
            Reset();
            state = FrameReceivedState.InvalidID;
          }

          break;
        case ExpectedToken.Parameters:
          CheckState(0 != Count, "Unexpected Empty Frame for Parameters");
          
          if (IsValidForParameters(data) || (',' == data)) {
            Add(data);
            _checksum = (byte)(_checksum ^ data);
          }
          else if ('*' == data) {
            Add(data);
            _parseState = ExpectedToken.Checksum;
            _checksumLength = 0;
          }
          else {
            Reset();
            state = FrameReceivedState.InvalidData;
            CheckState(false, "Invalid Characters found.");
          }
          break;
        case ExpectedToken.Checksum:
          CheckState(0 != Count, "Unexpected Empty Frame for Checksum");
          
          // Checksum digits use the same letter-or-digit test as the sentence ID and are converted
          // by ASCIIToHex.
          if (IsValidForSentenceID(data)) {
            switch (_checksumLength) {
              case 0:
                Add(data);
                // The first digit is the high nibble. "4F" gives 4 << 4 = 0x40, and then 0x40 | 15
                // = 0x4F.
                _expectedChecksum = (byte)(ASCIIToHex(data) << 4);
                break;
              case 1:
                Add(data);
                _expectedChecksum |= ASCIIToHex(data);
                break;
              default:
                state = FrameReceivedState.InvalidChecksum;
                CheckState(false, "Bad Checksum Length.");
                break;
            }

            _checksumLength++;

            // A third digit makes the length 3, and the frame is then discarded.
            if (2 < _checksumLength) {
              Reset();
              state = FrameReceivedState.InvalidChecksum;
              CheckState(false, "Bad Checksum Length.");
            }
          }
          else if ('\r' == data) {
            // The checksum is compared only when '\r' arrives, so a sentence with fewer than two
            // digits is compared against a partial value.
            if (_checksum == _expectedChecksum) {
              Add(data);
              
              _parseState = ExpectedToken.EOS;
            }
            else {
              Reset();
              state = FrameReceivedState.ChecksumMismatch;
              CheckState(false, "Checksum failed to validate.");
            }
          }
          else {
            Reset();
            state = FrameReceivedState.InvalidData;
            CheckState(false, "Invalid Characters found.");
          }
          break;
        case ExpectedToken.EOS:
          CheckState(0 != Count, "Unexpected Empty Frame for EOS");
          
          if ('\n' == data) {
            Add(data);
            
            // Complete is called only after the full "\r\n" terminator; the parser then goes back
            // to waiting for the next '$'.
            Complete();
            
            _parseState = ExpectedToken.SOS;
          }
          else {
            Reset();
            state = FrameReceivedState.MissingTerminator;
            CheckState(false, "Invalid Characters found.");
          }
          break;
        default:
          state = FrameReceivedState.InvalidData;
          CheckState(false, "Invalid Frame Parse State");
          break;
      }

      return state;
    }


    #endregion // NMEA Frame Build Method

    /// <summary>
    /// Basic NMEA Frame field accessor.
    /// </summary>
    /// <param name="index">The  NMEA Frame field index to retrieve (zero based).s</param>
    /// <param name="data">
    /// The field with the specified index. If the index is invalid, returned as <c>null</c>.
    /// </param>
    /// <remarks>
    /// The returned parameter may be <c>null</c>, always check.
    /// </remarks>
    public void GetField(byte index, out string data) {
      data = null;

      byte parameterIndex = 0;
      int start = 0;
      int pos = -1;
      string s = Encoding.ASCII.GetString(Store(), 0, Count);

      // The loop runs one more time than the index, because the first pass already consumes field
      // 0.
      ++index; // convert to index...

      while (parameterIndex++ < index) {
        start = pos + 1;
        pos = s.IndexOf(',', start);

        // Asking past the last comma returns the tail of the text up to '*', without "*HH\r\n",
        // and not null. Only an empty field yields "".
        if (-1 == pos) {
          pos = s.IndexOf('*', start);
          if (-1 == pos) {
            pos = s.Length;
          }
          break;
        }
      }

      data = "";
      if (0 != pos - start) {
        data = s.Substring(start, pos - start);
      }
    }

    #region Private Methods

    /// <summary>
    /// Used by Clone. It copies the parser fields so that a frame that is partly built can carry on
    /// from the same state.
    /// </summary>
    private NMEAReceivedFrame(NMEAReceivedFrame other) : base(other) {
      if (null == other) {
        throw new ArgumentNullException("other");
      }

      _parseState = other._parseState;
      _sentenceLength = other._sentenceLength;
      _checksum = other._checksum;
      _checksumLength = other._checksumLength;
      _expectedChecksum = other._expectedChecksum;
    }

    private void CheckState(bool stateOK, string msg) {
      // A failure is logged only after this frame has completed at least one sentence. Errors seen
      // before that are silent.
      if (!stateOK && 0 != CompletedFramesCount) {
        Log.Instance(this).Debug("[NMEA] " + msg);
      }
    }

    public override object Clone() {
      return new NMEAReceivedFrame(this);
    }

    private static bool IsValidForSentenceID(byte data) {
      // Accepts only ASCII A-Z, a-z and 0-9.
      if ((data < 65 || 90 < data) &&
          (data < 97 || 122 < data) &&
          (data < 48 || 57 < data)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// True for the bytes that give a sentence its structure: CR, LF, '$', '*' and ','.
    /// </summary>
    private static bool IsFrameMarker(byte data) {
      if ('\r' != data &&
          '\n' != data &&
          '$' != data &&
          '*' != data &&
          ',' != data) {
        return false;
      }

      return true;
    }

    private static bool IsReserved(byte data) {
      // True for '!', '\', '^' and '~'.
      if(-1 == "!\\^~".IndexOf((char)data)) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Allows byte values from 32 to 254 except the frame markers and reserved characters. Commas
    /// are accepted separately in Build.
    /// </summary>
    private static bool IsValidForParameters(byte data) {
      bool valid = false;

      if (IsFrameMarker(data) || IsReserved(data)) return valid;

      if (32 <= data && data <= 254) {
        valid = true;
      }

      return valid;
    }

    /// <summary>
    /// Maps '0'-'9' to 0-9 and maps letters of either case from 10 upward, so 'F' = 70 - 65 + 10 =
    /// 15. Any other byte throws.
    /// </summary>
    private static byte ASCIIToHex(byte data) {
      UInt16 output = 0;

      if (48 <= data && 57 >= data) {
        output = (UInt16)(data - 48);
      }
      else if (65 <= data && 90 >= data) {
        output = (UInt16)(data - 65 + 10);
      }
      else if (97 <= data && 122 >= data) {
        output = (UInt16)(data - 97 + 10);
      }
      else {
        throw new ArgumentOutOfRangeException("data", "[NMEA] ASCII to Hex conversion error encountered.");
      }

      return (byte)output;
    }

    #endregion Private Methods
    /// <summary>
    /// Current position in the grammar that Build expects.
    /// </summary>
    private ExpectedToken _parseState;
    /// <summary>
    /// Number of ID characters accepted after '$'.
    /// </summary>
    private byte _sentenceLength;
    /// <summary>
    /// Running XOR of the sentence ID, the commas and the parameter bytes.
    /// </summary>
    private byte _checksum;
    /// <summary>
    /// Number of hex digits received after '*'.
    /// </summary>
    private byte _checksumLength;
    /// <summary>
    /// Value built from the digits after '*', which is compared with _checksum when '\r' arrives.
    /// </summary>
    private byte _expectedChecksum;
  }
}
