using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// OmniSTAR service status as reported. Status, SVID, frequency and rate describe the beam
    /// currently tracked.
    /// </summary>
    public interface IRTCStatusOmniSTAR : IRTCReceivedData
    {
        /// <summary>
        /// Gets or sets the service.
        /// </summary>
        /// <value>
        /// The service.
        /// </value>
        OmniSTARServiceType Service { get; set; }

        /// <summary>
        /// Gets or sets the RTC status.
        /// </summary>
        /// <value>
        /// The RTC status.
        /// </value>
        OmniSTARStatusType Status { get; set; }

        /// <summary>
        /// Gets or sets the SVID.
        /// </summary>
        /// <value>
        /// The SVID.
        /// </value>
        Byte SVID { get; set; }

        /// <summary>
        /// Gets or sets the frequency (Hz).
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        UInt32 FrequencyHz { get; set; }

        /// <summary>
        /// Gets or sets the data rate (Baud).
        /// </summary>
        /// <value>
        /// The data rate.
        /// </value>
        UInt16 DataRate { get; set; } 

        /// <summary>
        /// Gets or sets the error rate (%).
        /// </summary>
        /// <value>
        /// The error rate.
        /// </value>
        Int32 ErrorRate { get; set; }

        /// <summary>
        /// Gets or sets the SNR.
        /// </summary>
        /// <value>
        /// The SNR.
        /// </value>
        Double SNR { get; set; }
    }
}
