using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Flags used with the SV6 APPLY feature.
    /// </summary>
    [Flags]
    public enum ApplyFlagType : ushort
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Applies RTX velocities. 
        /// </summary>
        RTX = 0x1,

        /// <summary>
        /// Apply all to current RTC settings.
        /// </summary>
        All = 0xFFFF
    }
}
