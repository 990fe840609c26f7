using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Describes the product information for a GNSS device
    /// </summary>
    public interface IDeviceInfo : ICloneable
    {
        /// <summary>
        /// Gets or sets the ID of the device.
        /// </summary>
        /// <value>
        /// The device ID.
        /// </value>
        string DeviceID { get; set; }

        /// <summary>
        /// Gets or sets the serial ID.
        /// </summary>
        /// <value>
        /// The serial ID.
        /// </value>
        string SerialID { get; set; }

        /// <summary>
        /// Gets or sets the protocol.
        /// </summary>
        /// <value>
        /// The protocol.
        /// </value>
        string Protocol { get; set; }

        /// <summary>
        /// Gets or sets the chipset.
        /// </summary>
        /// <value>
        /// The chipset.
        /// </value>
        string Chipset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the firmware is an alpha or beta version.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [alpha beta firmware]; otherwise, <c>false</c>.
        /// </value>
        bool AlphaBetaFirmware { get; set; }

        /// <summary>
        /// Gets or sets the Product (Firmware) version.
        /// </summary>
        /// <value>
        /// The receiver version.
        /// </value>
        IVersionInfo ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the Reference Model version.
        /// </summary>
        /// <value>
        /// The reference version.
        /// </value>
        IVersionInfo ReferenceVersion { get; set; }

        /// <summary>
        /// Gets or sets the Core Protocol version.
        /// </summary>
        /// <value>
        /// The core version.
        /// </value>
        IVersionInfo CoreVersion { get; set; }
    }
}
