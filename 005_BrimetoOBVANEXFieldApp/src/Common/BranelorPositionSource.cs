using Android.App;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;
using Brimeto.MGISSDK.Positions;
using GalaSoft.MvvmLight.Ioc;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Positions from a BRANELOR receiver over the GNSS library, reached through the device catalogue
    /// (Bluetooth).
    /// </summary>
    public class BranelorPositionSource : PositionSourceBase
    {
        /// <summary>
        /// Registers the device catalogue the receivers are found in.
        /// </summary>
        public static void Initialize()
        {
            var metadata = new DeviceMetadata(new AndroidSettingsStore(Application.Context));
            SimpleIoc.Default.Register<IDeviceCatalog>(() => new BluetoothManagement(metadata));
        }

        public ISupportedDevice Device { get; set; }

        public bool IsDisconnecting
        {
            get { return ConnectionState == ConnectionState.Disconnecting; }
        }

        public override string ReceiverIdentification
        {
            get { return Device == null ? null : Device.Name; }
        }

        /// <summary>
        /// The receiver connection comes with the receivers screen; until then it fails.
        /// </summary>
        public override void Connect()
        {
            OnConnectionStateChanged(ConnectionState.Failed);
        }

        public override void Disconnect()
        {
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }
    }
}
