using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// IRTCSettings extensions for ITRF epochs
    /// </summary>
    public interface IRTCSettingsITRFEpoch: IEquatable<IRTCSettingsITRFEpoch>
    {
        /// <summary>
        /// Gets or sets the frame flag.
        /// </summary>
        /// <value>
        /// The frame flag.
        /// </value>
        FrameFlagType FrameFlag { get; set; }

        /// <summary>
        /// Gets or sets the epoch.
        /// </summary>
        /// <value>
        /// The epoch.
        /// </value>
        short Epoch { get; set; }

        /// <summary>
        /// Gets or sets the type of the tectonic.
        /// </summary>
        /// <value>
        /// The type of the tectonic.
        /// </value>
        TectonicPlateType TectonicPlate { get; set; }

        /// <summary>
        /// Gets or sets the apply flag.
        /// </summary>
        /// <value>
        /// The apply flag.
        /// </value>
        ApplyFlagType ApplyFlag { get; set; }

        /// <summary>
        /// A typed clone for copying the epoch settings before they are changed.
        /// </summary>
        IRTCSettingsITRFEpoch Clone();
    }
}
