using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Activation Type
    /// </summary>
    public enum OmniSTARActivationType
    {
        /// <summary>
        /// No Type
        /// </summary>
        None,

        /// <summary>
        /// Type Deactivated
        /// </summary>
        Deactivated,

        /// <summary>
        /// Type Date
        /// </summary>
        Date,

        /// <summary>
        /// Type Elapsed Time
        /// </summary>
        ElapsedTime,

    }
}
