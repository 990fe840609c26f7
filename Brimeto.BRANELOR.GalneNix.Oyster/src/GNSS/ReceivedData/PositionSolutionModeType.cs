namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// Position solution mode types.
	/// </summary>
	public enum PositionSolutionModeType
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// Old.
		/// </summary>
		Old = 1,

		/// <summary>
		/// ClockOnly.
		/// </summary>
		ClockOnly = 2,

		/// <summary>
		/// LatLon.
		/// </summary>
		LatLon = 3,

		/// <summary>
		/// LatLonAlt.
		/// </summary>
		LatLonAlt = 4
	}
}
