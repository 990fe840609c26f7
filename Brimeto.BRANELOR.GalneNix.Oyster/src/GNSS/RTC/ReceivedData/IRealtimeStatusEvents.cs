using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData
{
	/// <summary>
	/// The realtime status events.
	/// </summary>
	public interface IRealtimeStatusEvents
	{
		/// <summary>
		/// The RTC status received event.
		/// </summary>
		event ProtectedEventHandler<IRTCStatus> RTCStatusReceived;

		/// <summary>
		/// The internet status received event.
		/// </summary>
		event ProtectedEventHandler<IRTCStatusInternet> InternetStatusReceived;

		/// <summary>
		/// The omn istar status received event.
		/// </summary>
		event ProtectedEventHandler<IRTCStatusOmniSTAR> OmniSTARStatusReceived;

		/// <summary>
		/// The SBAS status received event.
		/// </summary>
		event ProtectedEventHandler<IRTCStatusSBAS> SBASStatusReceived;

		/// <summary>
		/// The ITRF epoch status received event.
		/// </summary>
		event ProtectedEventHandler<IRTCStatusITRFEpoch> ITRFEpochStatusReceived;

		/// <summary>
		/// The RTX subscriptions status received event.
		/// </summary>
		event ProtectedEventHandler<ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>> RTXSubscriptionStatusReceived;
	}
}
