using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// SV6 frame flags
    /// </summary>
    [Flags]
    public enum FrameFlagType : byte
    {
        /// <summary>
        /// Plate Fixed
        /// </summary>
        LocalSite=0x00,

        /// <summary>
        /// ITRF Current Epoch
        /// </summary>
        ITRFCurrentEpoch=0x01,

        /// <summary>
        /// ITRFFixedEpoch
        /// </summary>
        ITRFFixedEpoch=0x02,

        /// <summary>
        /// Unknown
        /// </summary>
        Unknown=0x04
    }
}
