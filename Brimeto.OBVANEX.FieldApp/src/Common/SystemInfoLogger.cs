using Android.OS;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Writes the device, app and storage figures to the log.
    /// </summary>
    public static class SystemInfoLogger
    {
        public static void LogSystemInfo()
        {
            var info = Services.Get<ISystemInformation>();
            Log.Instance.InfoFormat("Device: {0} {1}, Android {2} ({3})", Build.Brand, Build.Model, Build.VERSION.Release, Build.VERSION.Incremental);
            // The version of the assembly that holds this class.
            Log.Instance.InfoFormat("App version: {0}", typeof(SystemInfoLogger).Assembly.GetName().Version);
            // All four figures in bytes.
            Log.Instance.InfoFormat("Storage: {0} of {1} bytes free; memory: {2} of {3} bytes free",
                info.FreeHardDiskSpace, info.HardDiskCapacity, info.FreeMemory, info.MemoryCapacity);
        }
    }
}
