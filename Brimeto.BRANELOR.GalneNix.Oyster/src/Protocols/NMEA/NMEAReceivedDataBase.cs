namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
	using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
	/// <summary>
	/// <para>NMEA Abstract Received Data.</para>
	/// </summary>
	public abstract class NMEAReceivedDataBase:PublishableBase,INMEAReceivedData {
		/// <summary>NMEA received data.</summary>
		/// <param name="frame">The frame.</param>
		public NMEAReceivedDataBase(INMEAReceivedFrame frame) {
			// Field 0 is the sentence identifier, which may or may not include a leading '$'; an
			// empty field makes text[0] throw.
			CSVFrameAccessor.GetField(frame, 0, out string text);
			// identification is the first field, without a leading '$'
			if(text[0] != '$') {
				ID = text.Substring(0);
			} else {
				ID = text.Substring(1);
			}
			// Moves the frame cursor to the payload so derived constructors read fields after the
			// identifier.
			frame.Index = frame.PayloadStartIndex;
		}

		/// <summary>Sentence ID.</summary>
		/// <value>The ID.</value>
		public string ID { get; private set; }

		/// <summary>Copy constructor</summary>
		/// <param name="other">Other</param>
		protected NMEAReceivedDataBase(NMEAReceivedDataBase other):base(other) {
			if(other == null) {
				throw new System.ArgumentNullException(nameof(other));
			}

			ID = other.ID;
		}

		/// <summary>Mark valid.</summary>
		/// <param name="seed">The seed.</param>
		protected void MarkValid(ITimestamp seed) {
			Timestamp = seed;
		}
	}
}
