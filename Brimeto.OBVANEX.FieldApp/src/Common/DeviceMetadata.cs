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
            value = GetStringValue(Key(identifier));
            return value.Length > 0;
        }

        public bool TrySetValue(string identifier, string value)
        {
            SetStringValue(Key(identifier), value ?? string.Empty);
            return true;
        }

        /// <summary>
        /// A settings name: a Bluetooth address's colons can't stand in one.
        /// </summary>
        private static string Key(string identifier)
        {
            return "DeviceModel_" + identifier.Replace(':', '_');
        }
    }
}
