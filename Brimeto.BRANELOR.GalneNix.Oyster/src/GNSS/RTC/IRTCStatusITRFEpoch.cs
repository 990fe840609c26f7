using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Reported frame and epoch status. FrameFlag, Epoch and TectonicPlate are raw Int64 values,
    /// unlike the typed enums in IRTCSettingsITRFEpoch, so a caller must convert them before
    /// comparing with the settings.
    /// </summary>
    public interface IRTCStatusITRFEpoch : IRTCReceivedData, IEquatable<IRTCStatusITRFEpoch>
    {
        /// <summary>
        /// Gets or sets the frame flag.
        /// </summary>
        /// <value>
        /// The frame flag.
        /// </value>
        Int64 FrameFlag { get; set; }

        /// <summary>
        /// Gets or sets the epoch.
        /// </summary>
        /// <value>
        /// The epoch.
        /// </value>
        Int64 Epoch { get; set; }

        /// <summary>
        /// Gets or sets the type of the tectonic.
        /// </summary>
        /// <value>
        /// The type of the tectonic.
        /// </value>
        Int64 TectonicPlate { get; set; }

        /// <summary>
        /// Gets or sets the velocity X.
        /// </summary>
        /// <value>
        /// The velocity X.
        /// </value>
        Double VelocityX { get; set; }

        /// <summary>
        /// Gets or sets the velocity Y.
        /// </summary>
        /// <value>
        /// The velocity Y.
        /// </value>
        Double VelocityY { get; set; }

        /// <summary>
        /// Gets or sets the velocity Z.
        /// </summary>
        /// <value>
        /// The velocity Z.
        /// </value>
        Double VelocityZ { get; set; }
    }
}
