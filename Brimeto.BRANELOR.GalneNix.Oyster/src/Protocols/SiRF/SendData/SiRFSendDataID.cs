namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
	/// <summary>
	/// SiRFSendDataIDs.
	/// </summary>
	public enum SiRFSendDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		#region Utility Message Types

		/// <summary>
		/// InitialiseDataSource.
		/// </summary>
		InitialiseDataSource = 128,

		/// <summary>
		/// SwitchToNMEA.
		/// </summary>
		SwitchToNMEA = 129,

		/// <summary>
		/// PollSoftwareVersion.
		/// </summary>
		PollSoftwareVersion = 132,

		/// <summary>
		/// NavigationDGPSSource.
		/// </summary>
		NavigationDGPSSource = 133,

		/// <summary>
		/// Set port configuration.
		/// </summary>
		SetMainSerialPort = 134,

		/// <summary>
		/// ModeControl.
		/// </summary>
		ModeControl = 136,

		/// <summary>
		/// DOPMaskControl.
		/// </summary>
		DOPMaskControl = 137,

		/// <summary>
		/// DGPSControl.
		/// </summary>
		DGPSControl = 138,

		/// <summary>
		/// Elevation Mask.
		/// </summary>
		ElevationMaskControl = 139,

		/// <summary>
		/// PowerMaskControl.
		/// </summary>
		PowerMaskControl = 140,

		/// <summary>
		/// StaticNavigation.
		/// </summary>
		StaticNavigation = 143,

		/// <summary>
		/// Request current Navigation.
		/// </summary>
		PollNavigationParameters = 152,

		/// <summary>
		/// SetUARTConfig.
		/// </summary>
		SetUARTConfig = 165,

		/// <summary>
		/// SetMessageRate.
		/// </summary>
		SetMessageRate = 166,

		/// <summary>
		/// SetSBASParameters.
		/// </summary>
		SetSBASParameters = 170
		#endregion
	}
}
