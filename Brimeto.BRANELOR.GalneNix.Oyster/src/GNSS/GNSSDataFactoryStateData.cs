namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    using System.Collections.Generic;

    using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
    using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
    using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

	/// <summary>
	/// Defines the state data used throughout the GNSS data factory.
	/// On certain state transitions, particularly the Open, this information
	/// can be lost so we need to save it.
	/// </summary>
	public class GNSSDataFactoryStateData
	{
		/// <summary>
		/// Gets or sets the hardware status entry.
		/// </summary>
		public IHardwareStatus HardwareStatus { get; set; }

		/// <summary>
		/// Gets or sets the week timer entry.
		/// </summary>
		public IWeekTime WeekTime { get; set; }

		/// <summary>
		/// Gets or sets the tracking state entry.
		/// </summary>
		public ITrackingState TrackingState { get; set; }

		/// <summary>
		/// Gets or sets the position solution entry.
		/// </summary>
		public IPositionSolution PositionSolution { get; set; }

		/// <summary>
		/// Gets or sets the RTC Status
		/// </summary>
		public IRTCStatus RTCStatus { get; set; }

		/// <summary>
		/// Gets or sets the OmniSTAR RTC Status
		/// </summary>
		public IRTCStatusOmniSTAR OmniSTARStatus { get; set; }

		/// <summary>
		/// Gets or sets the SBAS status entry.
		/// </summary>
		public IRTCStatusSBAS SBASStatus { get; set; }

		/// <summary>
		/// Gets or sets the ITRF epoch status entry.
		/// </summary>
		public IRTCStatusITRFEpoch ITRFEpochStatus { get; set; }

		/// <summary>
		/// Gets or sets the RTX subscription status for a specific type.
		/// Certain versions of firmware will alter behavior based on type.
		/// </summary>
		public Dictionary<RTXType, IRTCStatusRTXSubscription> RTXSubscriptionStatusEntries { get; set; }

		/// <summary>
		/// The RTX subscription map is created here so callers can add or look up entries by
		/// RTXType without a null check; the other status entries start out null until a factory
		/// fills them.
		/// </summary>
		public GNSSDataFactoryStateData()
		{
			// One entry per RTXType; assigning through the indexer replaces an earlier status for
			// the same type rather than adding a duplicate.
			this.RTXSubscriptionStatusEntries = new Dictionary<RTXType, IRTCStatusRTXSubscription>();
		}
	}
}
