using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Error details for the RTK radio solution, including whether initialisation failed.
    /// </summary>
    public interface IRTKRadioErrorInfo : IRTCReceivedData
    {
        /// <summary>
        /// Gets or sets the error status.
        /// </summary>
        /// <value>
        /// The error status.
        /// </value>
        RTKRadioErrorStatusType ErrorStatus { get; set; }

        /// <summary>
        /// Gets or sets the additional error info.
        /// </summary>
        /// <value>
        /// The additional error info.
        /// </value>
        RTKRadioAdditionalErrorInfoType AdditionalErrorInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [bad init].
        /// </summary>
        /// <value>
        /// <c>true</c> if [bad init]; otherwise, <c>false</c>.
        /// </value>
        bool BadInit { get; set; }

        /// <summary>
        /// Gets or sets the current init count.
        /// </summary>
        /// <value>
        /// The current init count.
        /// </value>
        Int32 CurrentInitCount { get; set; }
    }
}
