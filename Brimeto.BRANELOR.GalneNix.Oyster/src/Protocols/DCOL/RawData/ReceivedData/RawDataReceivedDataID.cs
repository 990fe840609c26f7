namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData
{
	/// <summary>
	/// Raw data received data IDs.
	/// </summary>
	public enum RawDataReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// RealtimeGNSSSurveyData.
		/// </summary>
		RealtimeGNSSSurveyData = 6,

		/// <summary>
		/// EnhancedPosition.
		/// </summary>
		EnhancedPosition = 7
	}
}
