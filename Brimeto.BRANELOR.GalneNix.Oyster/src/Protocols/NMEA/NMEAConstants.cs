namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA
{
	/// <summary>
	/// NMEAConstants.
	/// </summary>
	public static class NMEAConstants
	{
		/// <summary>
		/// MaxSentenceIDLength.
		/// </summary>
		public const byte MaxSentenceIDLength = 5;

		/// <summary>
		/// MaxChecksumLength.
		/// </summary>
		public const byte MaxChecksumLength = 2;
		
		/// <summary>
		/// Markers.
		/// </summary>
		public static class Markers
		{
			/// <summary>
			/// Start of NMEA Sentence.
			/// </summary>
			public const byte SOS = 36;	// $

			/// <summary>
			/// *xx Checksum
			/// </summary>
			public const byte Checksum = 42; // *
		}
	}
}
