using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Internet correction link status. ConnectionError holds InternetConnectionError.None while
    /// the link is healthy.
    /// </summary>
    public interface IRTCStatusInternet : IRTCReceivedData
    {
        /// <summary>
        /// Gets or sets the type of the server.
        /// </summary>
        /// <value>
        /// The type of the server.
        /// </value>
        InternetServerType ServerType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        bool IsConnected { get; set; }

        /// <summary>
        /// Gets or sets the connection error.
        /// </summary>
        /// <value>
        /// The connection error.
        /// </value>
        InternetConnectionError ConnectionError { get; set; }

        /// <summary>
        /// Gets or sets the number of bytes received.
        /// </summary>
        /// <value>
        /// The bytes received.
        /// </value>
        Int64 BytesReceived { get; set; }

        /// <summary>
        /// Gets or sets the time connected.
        /// </summary>
        /// <value>
        /// The time connected.
        /// </value>
        Int64 TimeConnected { get; set; }
    }
}
