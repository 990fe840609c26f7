using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Enum types for the RTK Radio. These are the listed in the ID-1305 RTK Interface Control Document v.3.20 3-Nov-2006
    /// </summary>
    /// <remarks>
    /// We do not support the 6 Hz land application. Hence, we us RTKRadioApplicationType.RTK15_175_Wide for the companion receiver when using RTKRadio in 6Hz mode.
    /// </remarks>
    public enum RTKRadioApplicationType
    {
        /// <summary>
        /// Raw application codes sent to the receiver, so the values must not change.
        /// </summary>
        RTKRadioApplicationType_RTK1 = 0,
        RTKRadioApplicationType_RTK15_175_L1 = 1,
        RTKRadioApplicationType_RTK15_175_Wide = 2
    }
}
