using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// User Access Type
    /// </summary>
    public enum OmniSTARUserAccessType
    {
        /// <summary>
        /// No Access
        /// </summary>
        None,

        /// <summary>
        /// Unavailable
        /// </summary>
        Unavailable,

        /// <summary>
        /// User Enabled
        /// </summary>
        UserEnabled,

        /// <summary>
        /// User Disabled
        /// </summary>
        UserDisabled,
    }
}
