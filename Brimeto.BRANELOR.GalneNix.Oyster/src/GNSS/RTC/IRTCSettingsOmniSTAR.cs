using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// OmniSTAR specific settings
    /// </summary>
    public interface IRTCSettingsOmniSTAR: IEquatable<IRTCSettingsOmniSTAR>
    {
        /// <summary>
        /// The type of Service to use
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        OmniSTARServiceType Service { get; set; }

        /// <summary>
        /// Gets or sets the type of the satellite.
        /// </summary>
        /// <value>
        /// The type of the satellite.
        /// </value>
        OmniSTARSatelliteType Satellite { get; set; }

        /// <summary>
        /// Gets or sets the frequency (Hz).
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        UInt32 FrequencyHz { get; set; }

        /// <summary>
        /// Gets or sets the data rate (Baud).
        /// </summary>
        /// <value>
        /// The data rate.
        /// </value>
        UInt16 DataRate { get; set; }

        /// <summary>
        /// A typed clone for copying the OmniSTAR settings before they are changed.
        /// </summary>
        IRTCSettingsOmniSTAR Clone();
    }
}
