using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// RTC settings interface
    /// </summary>
    public interface IRTCSettings : IEquatable<IRTCSettings>
    {
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        RTCSourceType Source { get; set; }

        /// <summary>
        /// Gets or sets the backup source.
        /// </summary>
        /// <value>
        /// The backup source.
        /// </value>
        RTCBackupSourceType BackupSource { get; set; }

        /// <summary>
        /// Gets or sets the RTC age limit.
        /// </summary>
        /// <value>
        /// The RTC age limit.
        /// </value>
        RTCAgeLimit RTCAgeLimit { get; set; }

        /// <summary>
        /// Gets or sets the antenna type.
        /// </summary>
        /// <value>
        /// The type of the antenna.
        /// </value>
        short AntennaType { get; set; }

        /// <summary>
        /// A typed clone of these settings. It is used to copy settings before they are changed, so
        /// the copy can still be compared with the original through Equals.
        /// </summary>
        IRTCSettings Clone();
    }
}
