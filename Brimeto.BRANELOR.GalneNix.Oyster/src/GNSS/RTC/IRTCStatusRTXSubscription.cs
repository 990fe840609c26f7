using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// RTX subscription period for one RTXType. Either date may be null when the receiver gives no
    /// date.
    /// </summary>
    public interface IRTCStatusRTXSubscription : IRTCReceivedData, IEquatable<IRTCStatusRTXSubscription>
    {
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        RTXType Type { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        Nullable<DateTime> StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        Nullable<DateTime> EndDate { get; set; }
    }
}
