namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// GNSS received data IDs.
	/// </summary>
	public enum GNSSReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// HardwareStatus.
		/// </summary>
		HardwareStatus = 1,

		/// <summary>
		/// WeekTime.
		/// </summary>
		WeekTime = 2,

		/// <summary>
		/// TrackingState.
		/// </summary>
		TrackingState = 3,

		/// <summary>
		/// PositionSolution.
		/// </summary>
		PositionSolution = 4
	}
}
