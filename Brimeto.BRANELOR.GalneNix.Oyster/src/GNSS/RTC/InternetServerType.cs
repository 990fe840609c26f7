using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Internet Server Type
    /// </summary>
    public enum InternetServerType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Receives base data over pure TCP
        /// </summary>
        Direct,

        /// <summary>
        /// Receives base data over NTRIP
        /// </summary>
        NTRIP,

        /// <summary>
        /// RTX Internet Service
        /// </summary>
        RTX,
    }
}
