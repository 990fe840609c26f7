using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
	/// <summary>
	/// IRawDataReceivedData.
	/// </summary>
	public interface IRawDataReceivedData : IBasicReceivedData<RawDataReceivedFrame>, IDCOLReceivedData
	{
		/// <summary>
		/// Gets the raw data I.
		/// </summary>
		/// <value>The raw data I.</value>
		RawDataReceivedDataID RawDataID { get; }
	}
}
