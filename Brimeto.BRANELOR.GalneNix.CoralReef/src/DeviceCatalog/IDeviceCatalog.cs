using System.Collections.Generic;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    /// <summary>
    /// The devices known to the phone (keyed by identifier) and those found by discovery.
    /// </summary>
    public interface IDeviceCatalog
    {
        IDictionary<string, ISupportedDevice> KnownDevices { get; }

        event ProtectedEventHandler<DeviceEventArgs> DeviceDiscovered;

        ISupportedDevice Create(string identifier);
    }
}
