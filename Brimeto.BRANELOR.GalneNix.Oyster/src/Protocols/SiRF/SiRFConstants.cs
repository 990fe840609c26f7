using Brimeto.BRANELOR.GalneNix.CoralReef;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
	/// <summary>
	/// SiRFConstants.
	/// </summary>
	public static class SiRFConstants
	{
		/// <summary>
		/// Markers.
		/// </summary>
		public static class Markers
		{
			/// <summary>
			/// STX1.
			/// </summary>
			public const byte STX1 = 0xA0;

			/// <summary>
			/// STX2.
			/// </summary>
			public const byte STX2 = 0xA2;

			/// <summary>
			/// ETX1.
			/// </summary>
			public const byte ETX1 = 0xB0;

			/// <summary>
			/// ETX2.
			/// </summary>
			public const byte ETX2 = 0xB3;
		}
	}
}
