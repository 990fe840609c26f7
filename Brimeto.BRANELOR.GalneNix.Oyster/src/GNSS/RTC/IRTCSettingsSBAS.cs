using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// SBAS extenstions for the RTC
    /// </summary>
    public interface IRTCSettingsSBAS : IEquatable<IRTCSettingsSBAS>
    {
        /// <summary>
        /// Gets or sets a value indicating whether [allow test mode].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow test mode]; otherwise, <c>false</c>.
        /// </value>
        bool AllowTestMode { get; set; }

        /// <summary>
        /// A typed clone for copying the SBAS settings before they are changed.
        /// </summary>
        IRTCSettingsSBAS Clone();
    }
}
