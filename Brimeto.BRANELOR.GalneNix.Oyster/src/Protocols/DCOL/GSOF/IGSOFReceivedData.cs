using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
	/// <summary>
	/// IGSOFReceivedData.
	/// </summary>
	public interface IGSOFReceivedData : IBasicReceivedData<GSOFReceivedFrame>, IDCOLReceivedData
	{
		/// <summary>
		/// Gets the GSOFI.
		/// </summary>
		/// <value>The GSOFI.</value>
		ReceivedData.GSOFReceivedDataID GSOFID { get; }
	}
}
