using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// General correction status reported by the receiver, with the age of the last correction data
    /// and the station it came from.
    /// </summary>
    public interface IRTCStatus : IRTCReceivedData
    {
        /// <summary>
        /// Gets or sets the age of the RTC.
        /// </summary>
        /// <value>
        /// The RTC age.
        /// </value>
        Int32 RTCAge { get; set; }

        /// <summary>
        /// Gets or sets the station ID.
        /// </summary>
        /// <value>
        /// The station ID.
        /// </value>
        Int32 StationID { get; set; }
    }
}
