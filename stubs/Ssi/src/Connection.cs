// Stand-in for the receiver driver SDK's connection types (Brimeto.Ssi.Connection): the vendor SDK can't be had.
// They only carry what the app hands the driver; no driver is ever registered (see DriverManagement.cs).
namespace Brimeto.Ssi.Connection
{
    public enum ConnectionParameterType
    {
        Bluetooth
    }

    public interface IAndroidServiceConnectionSettingsProvider
    {
        bool IsSimulatedMode { get; }
        string SimulatorFile { get; }
        bool IsP32LoggingEnabled { get; }
        bool IsRawLoggingEnabled { get; }
        bool IsRtkLoggingEnabled { get; }
        object Context { get; }
        string PackageName { get; }
        ConnectionParameterType ConnectionParameterType { get; }
    }

    /// <summary>
    /// Talks to a receiver over a Bluetooth device.
    /// </summary>
    public class BluetoothCommunicator
    {
        public BluetoothCommunicator(global::Android.Bluetooth.BluetoothDevice device)
        {
            Device = device;
        }

        public global::Android.Bluetooth.BluetoothDevice Device { get; private set; }
    }
}
