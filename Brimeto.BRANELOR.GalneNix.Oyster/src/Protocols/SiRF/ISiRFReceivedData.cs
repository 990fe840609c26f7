using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
	/// <summary>
	/// ISiRFReceivedData.
	/// </summary>
	public interface ISiRFReceivedData : IBasicReceivedData<SiRFReceivedFrame>
	{
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		SiRFReceivedDataID ID { get; }
	}
}
