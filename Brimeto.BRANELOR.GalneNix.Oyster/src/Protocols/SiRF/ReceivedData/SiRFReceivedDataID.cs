namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
	/// <summary>
	/// SiRF received data ID.
	/// </summary>
	public enum SiRFReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// MeasuredNagivation.
		/// </summary>
		MeasuredNagivation = 2,

		/// <summary>
		/// MeasuredTracker.
		/// </summary>
		MeasuredTracker = 4,

		/// <summary>
		/// SoftwareVersion.
		/// </summary>
		SoftwareVersion = 6,

		/// <summary>
		/// ClockStatus.
		/// </summary>
		ClockStatus = 7,

		/// <summary>
		/// CommandACK.
		/// </summary>
		CommandACK = 11,

		/// <summary>
		/// CommandNAK.
		/// </summary>
		CommandNAK = 12,

		/// <summary>
		/// NavigationParameters.
		/// </summary>
		NavigationParameters = 19,

		/// <summary>
		/// NavigationMeasurement.
		/// </summary>
		NavigationMeasurement = 28,

		/// <summary>
		/// NavigationDGPS.
		/// </summary>
		NavigationDGPS = 29,

		/// <summary>
		/// GeodeticNavigation.
		/// </summary>
		GeodeticNavigation = 41,

		/// <summary>
		/// SBASParameters.
		/// </summary>
		SBASParameters = 50
	}
}
