using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// What the app learns about a receiver (its model name), kept in the settings by device identifier.
    /// </summary>
    public class DeviceMetadata : SettingsManagerBase, IDeviceMetadata
    {
        public DeviceMetadata(ISettingsStore store) : base(store)
        {
        }

        public bool TryGetValue(string identifier, out string value)
        {
            value = GetStringValue("DeviceModel_" + identifier);
            return value.Length > 0;
        }

        public bool TrySetValue(string identifier, string value)
        {
            SetStringValue("DeviceModel_" + identifier, value ?? string.Empty);
            return true;
        }
    }
}
