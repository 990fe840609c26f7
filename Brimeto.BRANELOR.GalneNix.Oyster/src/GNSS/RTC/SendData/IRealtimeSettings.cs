using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData
{
	/// <summary>
	/// IRealtimeSettings.
	/// </summary>
	public interface IRealtimeSettings : IGNSSSendData, IBasicTransactionable, IEquatable<IRealtimeSettings>
	{
		/// <summary>
		/// RTC settings.
		/// </summary>
		IRTCSettings RTCSettings { get; }

		/// <summary>
		/// internet settings.
		/// </summary>
		IRTCSettingsInternet InternetSettings { set; get; }

		/// <summary>
		/// OmniSTAR settings.
		/// </summary>
		IRTCSettingsOmniSTAR OmniSTARSettings { set; get; }

		/// <summary>
		/// SBAS settings.
		/// </summary>
		IRTCSettingsSBAS SBASSettings { set; get; }

		/// <summary>
		/// RTK radio settings.
		/// </summary>
		IRTCSettingsRTKRadio RTKRadioSettings { set; get; }

		/// <summary>
		/// ITRF epoch settings.
		/// </summary>
		IRTCSettingsITRFEpoch ITRFEpochSettings { set; get; }
	}
}
