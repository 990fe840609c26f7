using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	/// <summary>
	/// IDCOLReceivedData.
	/// </summary>
	public interface IDCOLReceivedData : IBasicReceivedData<DCOLReceivedFrame>
	{
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		DCOLReceivedDataID ID { get; }
	}
}
