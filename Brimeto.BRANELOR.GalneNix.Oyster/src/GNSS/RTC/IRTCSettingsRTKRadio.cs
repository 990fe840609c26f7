using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Settings for a radio-delivered RTK correction link. The dynamic fields can change while in
    /// use; the static fields describe the station and the radio.
    /// </summary>
    public interface IRTCSettingsRTKRadio : IEquatable<IRTCSettingsRTKRadio>
    {
        // Dynamic settings

        /// <summary>
        /// Gets or sets the RTK flags.
        /// </summary>
        /// <value>
        /// The RTK flags.
        /// </value>
        RTKRadioFlagType RTKFlags { get; set; }

        /// <summary>
        /// Gets or sets the RTK mode.
        /// </summary>
        /// <value>
        /// The RTK mode.
        /// </value>
        RTKRadioModeType RTKMode { get; set; }

        /// <summary>
        /// Gets or sets the RTK application.
        /// </summary>
        /// <value>
        /// The RTK application.
        /// </value>
        RTKRadioApplicationType RTKApplication { get; set; }

        /// <summary>
        /// Gets or sets the INS mode.
        /// </summary>
        /// <value>
        /// The INS mode.
        /// </value>
        RTKRadioINSModeType INSMode { get; set; }


        // Static settings
        
        /// <summary>
        /// Gets or sets the type of the antenna.
        /// </summary>
        /// <value>
        /// The type of the antenna.
        /// </value>
        Int32 AntennaType { get; set; }

        /// <summary>
        /// Gets or sets the station ID.
        /// </summary>
        /// <value>
        /// The station ID.
        /// </value>
        Int32 StationID { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether [enable RTK radio].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable RTK radio]; otherwise, <c>false</c>.
        /// </value>
        bool EnableRTKRadio { get; set; }

        /// <summary>
        /// Gets or sets the RTK radio channel ID.
        /// </summary>
        /// <value>
        /// The RTK radio channel ID.
        /// </value>
        Int32 RTKRadioChannelID { get; set; }

        /// <summary>
        /// Gets or sets the RTK radio base mode.
        /// </summary>
        /// <value>
        /// The RTK radio base mode.
        /// </value>
        RTKRadioBaseModeType RTKRadioBaseMode { get; set; }


        /// <summary>
        /// A typed clone for copying the RTK radio settings before they are changed.
        /// </summary>
        IRTCSettingsRTKRadio Clone();  
    }
}
