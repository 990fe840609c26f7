using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// RTCSettings from Internet source
    /// </summary>
    public interface IRTCSettingsInternet : IEquatable<IRTCSettingsInternet>
    {
        /// <summary>
        /// If this is NTRIP or RTX, this describes the provider
        /// </summary>
        InternetServerType Server { get; set; }

        /// <summary>
        /// Preferred base type
        /// </summary>
        SourceBaseType SourceBase { get; set; }

        /// <summary>
        /// URI defining the internet source, e.g., http://caster.example:80
        /// </summary>
        Uri Uri { get; set; }

        /// <summary>
        /// NTRIP specific extended settings
        /// </summary>
        ISettingsNTRIP NTRIPSettings { get; set; }

        /// <summary>
        /// A typed clone. NTRIPSettings is a nested reference, so whether the clone is deep depends
        /// on the implementation.
        /// </summary>
        IRTCSettingsInternet Clone();
    }
}
