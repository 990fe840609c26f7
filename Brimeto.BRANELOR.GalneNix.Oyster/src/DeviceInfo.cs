/*
 * Holds the identifying details of a detected device: identifiers, protocol, chipset, a firmware
 * flag and three version records. Clone builds a new DeviceInfo from every property, but the
 * version properties are copied as references, so the clone shares the same IVersionInfo objects.
 */
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Oyster implementation of IDeviceInfo interface.
    /// </summary>
    public class DeviceInfo : IDeviceInfo
    {
        #region IDeviceInfo interface members
        public string DeviceID { get; set; }

        public string SerialID { get; set; }

        public string Protocol { get; set; }

        public string Chipset { get; set; }

        public bool AlphaBetaFirmware { get; set; }

        public IVersionInfo ProductVersion { get; set; }

        public IVersionInfo ReferenceVersion { get; set; }

        public IVersionInfo CoreVersion { get; set; }
        #endregion

        public DeviceInfo()
        {
        }

        #region IDeviceInfo interface implementation
        public virtual object Clone()
        {
            return new DeviceInfo (this);
        }
        #endregion

        /// <summary>
        /// Throws on null, so Clone and derived types cannot build a copy from nothing.
        /// </summary>
        protected DeviceInfo(DeviceInfo other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("DeviceInfo parameter is null");
            }

            DeviceID = other.DeviceID;
            SerialID = other.SerialID;
            Protocol = other.Protocol;
            Chipset = other.Chipset;
            AlphaBetaFirmware = other.AlphaBetaFirmware;
            ProductVersion = other.ProductVersion;
            ReferenceVersion = other.ReferenceVersion;
            CoreVersion = other.CoreVersion;
        }
    }
}
