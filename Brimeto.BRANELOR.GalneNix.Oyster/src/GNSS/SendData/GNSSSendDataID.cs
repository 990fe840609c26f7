namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
	/// <summary>
	/// GNSS send data IDs.
	/// </summary>
	public enum GNSSSendDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// GNSSSettings.
		/// </summary>
		GNSSSettings = 1,

		/// <summary>
		/// NMEASettings.
		/// </summary>
		NMEASettings = 2,

		/// <summary>
		/// RTCSettings.
		/// </summary>
		RTCSettings = 3,

		/// <summary>
		/// InternetState.
		/// </summary>
		InternetState = 4,

		/// <summary>
		/// InstallOption.
		/// </summary>
		InstallOption = 5
	}
}
