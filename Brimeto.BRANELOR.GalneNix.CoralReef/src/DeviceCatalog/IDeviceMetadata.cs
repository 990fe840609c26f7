namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    /// <summary>
    /// Values stored per device identifier, such as the receiver model the user chose.
    /// </summary>
    public interface IDeviceMetadata
    {
        bool TryGetValue(string identifier, out string value);

        bool TrySetValue(string identifier, string value);
    }
}
