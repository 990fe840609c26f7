using System;

using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData
{
	/// <summary>
	/// RTC received data ID.
	/// </summary>
	public enum RTCReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None,

		/// <summary>
		/// RTCStatus.
		/// </summary>
		[Obsolete("with linux based kernel we do not need any specific handler")]
		RTCStatus,

		/// <summary>
		/// ExternalStatus.
		/// </summary>
		ExternalStatus,
		/// <summary>
		/// SBASStatus.
		/// </summary>
		SBASStatus,
		/// <summary>
		/// OmniSTARStatus.
		/// </summary>
		OmniSTARStatus,
		/// <summary>
		/// ITRFEpoch.
		/// </summary>
		ITRFEpoch,
		/// <summary>
		/// RTXSubscription.
		/// </summary>
		RTXSubscription,
		/// <summary>
		/// RTKRadio.
		/// </summary>
		RTKRadio,
		/// <summary>
		/// RTKRadioErrorInfo.
		/// </summary>
		RTKRadioErrorInfo,
		/// <summary>
		/// RTKRadioFrequency.
		/// </summary>
		RTKRadioFrequency
	}

	/// <summary>
	/// IRTCReceivedData.
	/// </summary>
	public interface IRTCReceivedData : IPublishable
	{
		/// <summary>
		/// Gets the ID.
		/// </summary>
		/// <value>The ID.</value>
		RTCReceivedDataID ID { get; }

	}
}
