using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    /// <summary>
    /// Carries the device a catalog event is about. The device is fixed at construction.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(ISupportedDevice device)
        {
            Device = device;
        }

        public ISupportedDevice Device { get; private set; }
    }
}
