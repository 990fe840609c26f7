namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData
{
	/// <summary>
	/// GSOF received data IDs.
	/// </summary>
	public enum GSOFReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// PositionTime.
		/// </summary>
		PositionTime = 1,

		/// <summary>
		/// PositionLLH.
		/// LLA frame
		/// </summary>
		PositionLLH = 2,

		/// <summary>
		/// PositionVelocity.
		/// </summary>
		PositionVelocity = 8,

		/// <summary>
		/// PositionDOPInfo.
		/// </summary>
		PositionDOPInfo = 9,

		/// <summary>
		/// PositionClockInfo.
		/// </summary>
		PositionClockInfo = 10,

		/// <summary>
		/// PositionSigmas.
		/// </summary>
		PositionSigmas = 12,

		/// <summary>
		/// CurrentTime.
		/// </summary>
		CurrentTime = 16,

		/// <summary>
		/// AllSVDetailedInfo.
		/// </summary>
		AllSVDetailedInfo = 34,

		/// <summary>
		/// PositionTypeInfo.
		/// </summary>
		PositionTypeInfo = 38,

		/// <summary>
		/// AllSVDetailedInfoMP.
		/// </summary>
		AllSVDetailedInfoMP = 48
	}
}
