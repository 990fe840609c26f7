using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData
{
    /// <summary>
    /// The correction (RTC) configuration sent to a receiver: the source and its settings. A new
    /// instance has no source.
    /// </summary>
    public class RealtimeSettings : GNSSSendDataBase, IRealtimeSettings
    {
        /// <summary>
        /// RTCSettings starts as a new RTCSettings. Every other part starts null.
        /// </summary>
        public RealtimeSettings()
            : this(new RTCSettings())
        {
        }

        public RealtimeSettings(IRTCSettings rtcSettings)
            : base(GNSSSendDataID.RTCSettings)
        {
            RTCSettings = rtcSettings;
        }

        /// <summary>
        /// Each part that is not null is cloned. Null parts stay null.
        /// </summary>
        private RealtimeSettings(RealtimeSettings other)
            : base(other)
        {
            RTCSettings = other.RTCSettings == null ? null : other.RTCSettings.Clone();
            InternetSettings = other.InternetSettings == null ? null : other.InternetSettings.Clone();
            OmniSTARSettings = other.OmniSTARSettings == null ? null : other.OmniSTARSettings.Clone();
            SBASSettings = other.SBASSettings == null ? null : other.SBASSettings.Clone();
            RTKRadioSettings = other.RTKRadioSettings == null ? null : other.RTKRadioSettings.Clone();
            ITRFEpochSettings = other.ITRFEpochSettings == null ? null : other.ITRFEpochSettings.Clone();
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public IRTCSettings RTCSettings { get; private set; }

        public IRTCSettingsInternet InternetSettings { get; set; }

        public IRTCSettingsOmniSTAR OmniSTARSettings { get; set; }

        public IRTCSettingsSBAS SBASSettings { get; set; }

        public IRTCSettingsRTKRadio RTKRadioSettings { get; set; }

        public IRTCSettingsITRFEpoch ITRFEpochSettings { get; set; }

        public override object Clone()
        {
            return new RealtimeSettings(this);
        }

        public bool Equals(IRealtimeSettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // Parts are compared with object.Equals, so two null parts count as equal.
            return Equals(RTCSettings, other.RTCSettings)
                   && Equals(InternetSettings, other.InternetSettings)
                   && Equals(OmniSTARSettings, other.OmniSTARSettings)
                   && Equals(SBASSettings, other.SBASSettings)
                   && Equals(RTKRadioSettings, other.RTKRadioSettings)
                   && Equals(ITRFEpochSettings, other.ITRFEpochSettings);
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an IRealtimeSettings, null included, is unequal.
            return Equals(obj as IRealtimeSettings);
        }

        public override int GetHashCode()
        {
            // Only RTCSettings feeds the hash. It is one of the compared parts, so equal settings
            // still hash alike.
            return RTCSettings == null ? 0 : RTCSettings.GetHashCode();
        }
    }
}
