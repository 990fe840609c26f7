using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// RTK radio solution status. The reason fields give why there is no position or why a search
    /// cannot run.
    /// </summary>
    public interface IRTCStatusRTKRadio : IRTCReceivedData
    {
        /// <summary>
        /// Gets or sets the RTK status.
        /// </summary>
        /// <value>
        /// The RTK status.
        /// </value>
        RTKRadioStateType RTKStatus { get; set; }

        /// <summary>
        /// Gets or sets the no positon reason .
        /// </summary>
        /// <value>
        /// The no positon reason.
        /// </value>
        RTKRadioNoPositionReasonType NoPositonReason { get; set; }

        /// <summary>
        /// Gets or sets the cannot search reason.
        /// </summary>
        /// <value>
        /// The cannot search reason.
        /// </value>
        RTKRadioCannotSearchReasonType CannotSearchReason { get; set; }

        /// <summary>
        /// Gets or sets the search counter.
        /// </summary>
        /// <value>
        /// The search counter.
        /// </value>
        Int32 SearchCounter { get; set; }

        /// <summary>
        /// Gets or sets the init counter.
        /// </summary>
        /// <value>
        /// The init counter.
        /// </value>
        Int32 InitCounter { get; set; }

        /// <summary>
        /// Gets or sets the current init count.
        /// </summary>
        /// <value>
        /// The current init count.
        /// </value>
        Int32 CurrentInitCount { get; set; }

        /// <summary>
        /// Gets or sets the RMS
        /// </summary>
        Double RMS { get; set; }        
    }
}
