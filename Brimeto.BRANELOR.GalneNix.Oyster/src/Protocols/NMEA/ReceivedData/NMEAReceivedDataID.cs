namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA.ReceivedData
{
	/// <summary>
	/// NMEA received data IDs.
	/// </summary>
	public static class NMEAReceivedDataID
	{
		#region GPS System

		/// <summary>
		/// GPGGA (Global Positioning System Fix Data).
		/// </summary>
		public const string GPGGA = "GPGGA";

		/// <summary>
		/// GPGLL (Geographic Position - Latitude/Longitude).
		/// </summary>
		public const string GPGLL = "GPGLL";

		/// <summary>
		/// GPGSA (GPS DOP and active satellites).
		/// </summary>
		public const string GPGSA = "GPGSA";

		/// <summary>
		/// GPGSV (GPS Satellites in view).
		/// </summary>
		public const string GPGSV = "GPGSV";

		/// <summary>
		/// GPRMC (Recommended minimum specific GPS/Transit data).
		/// </summary>
		public const string GPRMC = "GPRMC";

		/// <summary>
		/// GPVTG (Course over ground and ground speed).
		/// </summary>
		public const string GPVTG = "GPVTG";

		/// <summary>
		/// GPZDA (Date and Time).
		/// </summary>
		public const string GPZDA = "GPZDA";
		#endregion

		#region GLOSNASS System
		/// <summary>
		/// GNGSA (GPS DOP and active satellites).
		/// </summary>
		public const string GNGSA = "GNGSA";

		/// <summary>
		/// GNGSV (GPS Satellites in view).
		/// </summary>
		public const string GNGSV = "GNGSV";
		#endregion
	}
}
