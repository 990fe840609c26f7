using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Battery, antenna and accuracy status of the connected receiver. It is IEquatable so that a
    /// caller can skip publishing when the status has not changed.
    /// </summary>
    public interface IHardwareStatus : IStatusReceivedData, IEquatable<IHardwareStatus>
    {
        /// <summary>
        /// True while the battery is charging.
        /// </summary>
        bool IsCharging { get; set; }

        /// <summary>
        /// Remaining power as a percentage.
        /// </summary>
        double PowerPercent { get; set; }

        /// <summary>
        /// Percentage at which the battery is reported as low; it is meant to be compared with
        /// PowerPercent.
        /// </summary>
        double BatteryLowPercent { get; set; }

        double BatteryDeadPercent { get; set; }

        /// <summary>
        /// True when an antenna is attached. ExternalAntenna tells whether that antenna is the
        /// external one.
        /// </summary>
        bool AntennaConnected { get; set; }

        bool ExternalAntenna { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is high accuracy enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is high accuracy enabled; otherwise, <c>false</c>.
        /// </value>
        bool HighAccuracyEnabled { get; set; }
    }
}
