using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
    using Frame;

    /// <summary>
	/// The class <see cref="GSOFReceivedFrame"/>
	/// </summary>
	public class GSOFReceivedFrame : FrameReceivedDataBase, IGSOFReceivedFrame
	{		
		private GSOFExpectedToken _parseState = GSOFExpectedToken.Type;
		private int _packetID = -1;
        public const int HeaderSize = 2;
        public const int GSOFMinPacketSize = 2;
        public const int GSOFFrameSize = 2;

        /// <summary>
		/// Initializes a new instance of the <see cref="GSOFReceivedFrame"/> class.
		/// </summary>
        public GSOFReceivedFrame()
            : base(ByteOrderType.BigEndian)
		{
            Protocol = "GSOF";
        }
        
		/// <summary>
		/// Builds the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <returns>The results of the build<see cref="FrameReceivedState"/></returns>
        public override FrameReceivedState Build(byte data)
		{
			var retVal = FrameReceivedState.ValidData;
			switch (_parseState)
			{
				// Store TYPE
				case GSOFExpectedToken.Type:
					// A wrong state is only logged, never rejected, and only after at least one
					// frame has completed.
					CheckState(Count == 0, "Frame should be empty for Type");
					// Type is always >= 1
					if (data >= 1)
					{
						ID = data;
						Add(data);
						_parseState = GSOFExpectedToken.Length;
					}
					// Indicate bad data
					else
					{
						Reset();
						retVal = FrameReceivedState.InvalidData;
					}
					break;

				// Store LENGTH
				case GSOFExpectedToken.Length:
					CheckState(Count != 0, "Unexpected empty frame for Length");
					Add(data);
					// The length is a single byte, so a record payload holds at most 255 bytes.
					PayloadLength = data;      
					_parseState = GSOFExpectedToken.Payload;
					break;

				// Store PAYLOAD
				case GSOFExpectedToken.Payload:
					CheckState(Count != 0, "Unexpected empty frame for Payload");
					Add(data);
					// The frame completes once the payload bytes after the 2-byte header reach the
					// declared length. A length of 0 never completes here, because a payload byte
					// must arrive before this check runs.
					if (Count - HeaderSize == PayloadLength)
					{
						Complete();
					}
					break;

				default:
					retVal = FrameReceivedState.InvalidData;
					CheckState(false, "Invalid frame parse state");
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Gets a copy of the frame
		/// </summary>
		public override object Clone()
		{
			return new GSOFReceivedFrame(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GSOFReceivedFrame"/> class.
		/// </summary>
		/// <param name="other">The other.</param>
		protected GSOFReceivedFrame(GSOFReceivedFrame other): base(other)
		{
		    if (other == null)
		    {
		        throw new ArgumentNullException("other");
		    }
		    _parseState = other._parseState;
		    PayloadLength = other.PayloadLength;
			_packetID = other._packetID;
		}		
		
		/// <summary>
		/// Checks the sate.
		/// </summary>
		/// <param name="stateOK">The state ok.</param>
		/// <param name="msg">The MSG.</param>
		protected void CheckState(bool stateOK, string msg)
		{
            // Logging is suppressed until the first completed frame, which quietens start-up noise
            // while the stream is unsynchronised.
            if (!stateOK && CompletedFramesCount != 0)
			{
                Log.Instance(this).Debug("[GSOF] " + msg);
			}
		}

		/// <summary>
		/// Expected tokens.
		/// </summary>
		private enum GSOFExpectedToken
		{
			Type = 0,
			Length = 1,
			Payload = 2,
		}
	}
}
