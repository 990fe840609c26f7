using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData
{
	/// <summary>
	/// IInternetState.
	/// </summary>
	public interface IInternetState : IGNSSSendData, IBasicTransactionable
	{
		/// <summary>
		/// Occurs when state changed.
		/// </summary>
		event ProtectedEventHandler<bool> StateChanged;

		/// <summary>
		/// true : Internet connection established.
		/// </summary>
		bool Established { get; }

	}
}
