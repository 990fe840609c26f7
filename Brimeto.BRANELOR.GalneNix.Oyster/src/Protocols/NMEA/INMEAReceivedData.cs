using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA
{
	/// <summary>
	/// INMEAReceivedData.
	/// </summary>
	public interface INMEAReceivedData : IBasicReceivedData<NMEAReceivedFrame>
	{
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		string ID { get; }
	}
}
