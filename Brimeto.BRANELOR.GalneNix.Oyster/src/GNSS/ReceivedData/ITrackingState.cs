using System.Collections.Generic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// ITrackingState.
	/// </summary>
	public interface ITrackingState : IEpochReceivedData, IGNSSReceivedData, IEnumerable<SatelliteDetails>
	{
		/// <summary>
		/// Gets the count.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Sets the details.
		/// </summary>
		/// <param name="svDetails">SV details.</param>
		void SetDetails(SatelliteDetails svDetails);

		/// <summary>
		/// Containses the key.
		/// </summary>
		/// <param name="svID">SV ID.</param>
		bool ContainsKey(SVID svID);

		/// <summary>
		/// Gets the details.
		/// </summary>
		/// <param name="svID">SV ID.</param>
		SatelliteDetails GetDetails(SVID svID);
	}
}
