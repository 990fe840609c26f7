using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverManagement;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Positions from a receiver through the receiver driver SDK. The SDK takes drivers only once
    /// Initialize has been given a driver manager that accepted them; otherwise LicenseError tells why.
    /// </summary>
    public class SsiPositionSource : PositionSourceBase
    {
        private static readonly IsvDetails _isvDetails = new IsvDetails("Brimeto Field App");
        private static SsiPositionSource _instance;
        private static IDriverManager _driverManager;

        private string _driverName;

        public static IsvDetails IsvDetails
        {
            get { return _isvDetails; }
        }

        public static bool LicenseError { get; set; }

        public static string LicenseErrorString { get; set; }

        public static SsiPositionSource Instance
        {
            get { return _instance ?? (_instance = new SsiPositionSource()); }
        }

        public static void Initialize(IDriverManager driverManager)
        {
            _driverManager = driverManager;
        }

        public BluetoothCommunicator BluetoothCommunicator { get; set; }

        public IAndroidServiceConnectionSettingsProvider AndroidServiceSettings { get; set; }

        public override string ReceiverIdentification
        {
            get { return _driverName; }
        }

        public void SelectDriver(string name)
        {
            _driverName = name;
        }

        /// <summary>
        /// Fails without a driver manager, that is when the SDK refused the app's drivers.
        /// </summary>
        public override void Connect()
        {
            if (_driverManager == null || _driverName == null)
            {
                Log.Instance.ErrorFormat("Receiver driver '{0}' not available: {1}", _driverName, LicenseErrorString);
                OnConnectionStateChanged(ConnectionState.Failed);
                return;
            }
            OnConnectionStateChanged(ConnectionState.Connecting);
        }

        public override void Disconnect()
        {
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }
    }
}
