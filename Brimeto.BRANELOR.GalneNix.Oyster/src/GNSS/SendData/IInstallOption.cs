using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
	/// <summary>
	/// IInstallOption.
	/// </summary>
	public interface IInstallOption : IGNSSSendData, IBasicTransactionable
	{
		/// <summary>
		/// Gets the option key.
		/// </summary>
		string OptionKey { get; }
	}
}
