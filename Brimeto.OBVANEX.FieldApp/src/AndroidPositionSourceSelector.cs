/*
 * Switches the application-wide position source, held in
 * ApplicationController.Instance.PositionSource, and records each choice in SettingsManager. When
 * a switch is needed, the public Select methods disconnect the current source, install a cached
 * instance of the requested kind, connect it and write the settings. BRANELOR switching can be
 * deferred: if the old connection is still busy disconnecting, the requested device is queued, and
 * OnBranelorConnectionStateChanged connects it when the Disconnected state arrives. The same
 * handler adds connected devices to the recent list and shows a confirmation toast when
 * _displayToast is set.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;
using Android.Widget;
using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Brimeto.Ssi.Connection;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Switches the system-wide position source between internal GPS, BRANELOR and SSI receivers and
	/// persists the choice.
	/// </summary>
	public class AndroidPositionSourceSelector : IPositionSourceSelector
	{
		#region Constructor
		public AndroidPositionSourceSelector()
		{
		}
		#endregion

		#region IPositionSourceSelector Implementation

		/// <summary>
		/// Selects the internal gps receiver as the position source
		/// </summary>
		public void SelectInternalPositionSource()
		{
			// The application controller instance should be available on all platform and is the
			// best place to store the position source since the position source is used system wide 
			// in MGIS
			var ac = ApplicationController.Instance;

			// Disconnect the existing position source
			var ps = ac.PositionSource;
		    // Nothing is disconnected or reconnected when the internal source is already active and
		    // connected; the settings are still saved.
		    if (!(ps is AndroidPositionSource) || !ps.IsConnected)
		    {
		        ps.Disconnect();
		        // The internal source is created on first use with the application context and
		        // reused on later switches.
		        if (_androidPositionSource == null)
		        {
		            _androidPositionSource = new AndroidPositionSource(Android.App.Application.Context);
		        }
		        ApplicationController.Instance.PositionSource = _androidPositionSource;
		        // PositionSource is reassigned before Connect, so the internal source is already
		        // the system-wide one while it connects.
		        _androidPositionSource.Connect();
		    }

            // Save the position source settings
		    _settingsManager.PositionSourceDeviceInfo = null;
		    // Settings are written on every call, even when no switch happened, and any stored
		    // device info is cleared.
		    _settingsManager.PositionSourceType = PositionSourceType.Internal;
		    _settingsManager.PositionSourceName = SettingsManager.InternalReceiverName;
        }

	    /// <summary>
	    /// The catalog entry is looked up from the identifier. If the catalog yields null, the
	    /// private overload skips its identifier comparison.
	    /// </summary>
	    public void SelectBranelorPositionSource(DeviceInfo deviceInfo)
	    {
	        // Resolved before the current source is examined; the result is passed on to
	        // SelectBranelorPositionSource.
	        var supportedDevice = Services.Get<IDeviceCatalog>().Create(deviceInfo.Identifier);

	        var ps = ApplicationController.Instance.PositionSource;
            if (ps is BranelorPositionSource)
            {
                // An BRANELOR source that is already active is reused, so the event handler is not
                // attached again.
                SelectBranelorPositionSource(ps as BranelorPositionSource, supportedDevice);
            }
            else
            {
                Log.Instance.InfoFormat("AndroidPositionSourceSelector: Attempt disconnect from non BranelorPositionSource to connect to a BranelorPositionSource");
                ps.Disconnect();
                if (_branelorPositionSource == null)
                {
                    // The state handler is attached only when the cached source is first created,
                    // so repeated switches never subscribe it twice.
                    _branelorPositionSource = new BranelorPositionSource();
                    _branelorPositionSource.ConnectionStateChanged += OnBranelorConnectionStateChanged;
                }

                SelectBranelorPositionSource(_branelorPositionSource, supportedDevice);
            }

            // Save the position source settings
		    _settingsManager.PositionSourceDeviceInfo = deviceInfo;
		    _settingsManager.PositionSourceType = PositionSourceType.Branelor;
        }

		public void SelectSsiPositionSource(DeviceInfo deviceInfo)
		{
		    // The Bluetooth device is resolved from the stored identifier before the current
		    // source is touched.
		    var device = BluetoothAdapter.DefaultAdapter.GetRemoteDevice(deviceInfo.Identifier);
		    var ps = ApplicationController.Instance.PositionSource;
		    ps.Disconnect();
            if (_ssiPositionSource == null)
            {
                _ssiPositionSource = SsiPositionSource.Instance;
            }
            // Both SSI methods reuse the same cached instance and differ in the driver name passed
            // to SelectDriver.
            _ssiPositionSource.SelectDriver("C++ Brimeto RSeries Driver");            
            ApplicationController.Instance.PositionSource = _ssiPositionSource;

            // Save the position source settings
            _settingsManager.PositionSourceDeviceInfo = deviceInfo;
		    _settingsManager.PositionSourceType = PositionSourceType.Ssi;
            _settingsManager.PositionSourceName = deviceInfo.Name;

		    // A new communicator for the chosen device is assigned right before Connect. The
		    // settings are already saved at this point, so this receiver remains the saved choice
		    // even if the connection fails.
		    _ssiPositionSource.BluetoothCommunicator = new BluetoothCommunicator(device);
            _ssiPositionSource.Connect();
		}

		public void SelectSsiPositionSourceBlueBottle()
		{
		    var packageName = App.ApplicationContext.PackageName;
            var settings = new AndroidServiceConnectionSettingsProvider();
            var ps = ApplicationController.Instance.PositionSource;
            ps.Disconnect();
            if (_ssiPositionSource == null)
            {
                _ssiPositionSource = SsiPositionSource.Instance;
            }
            _ssiPositionSource.SelectDriver("Brimeto Blue Bottle Driver");
            // This path supplies service connection settings rather than a Bluetooth communicator.
            _ssiPositionSource.AndroidServiceSettings = settings;

            // Save the position source settings
            _settingsManager.PositionSourceType = PositionSourceType.Ssi;
            _settingsManager.PositionSourceName = SettingsManager.BlueBottleName;

            ApplicationController.Instance.PositionSource = _ssiPositionSource;
            _ssiPositionSource.Connect();
		}

        #endregion

        #region Properties
	    /// <summary>
	    /// True whenever the active source is the internal type, whether or not it is connected.
	    /// </summary>
	    public bool IsUsingInternal { get { return ApplicationController.Instance.PositionSource is AndroidPositionSource; } }
		#endregion

		#region Private Methods

        /// <summary>
        /// Reconnects when the source is not connected, is mid-disconnect, or is bound to a
        /// different device identifier; otherwise the existing connection is kept. Example:
        /// connected to device A and asked for B, it calls Disconnect. If the source still reports
        /// connected or disconnecting afterwards, B is queued for the Disconnected event; otherwise
        /// B is assigned and connected at once.
        /// </summary>
        private void SelectBranelorPositionSource(BranelorPositionSource branelorPositionSource, ISupportedDevice device)
        {
            if (!branelorPositionSource.IsConnected ||
                branelorPositionSource.IsDisconnecting ||
                (device != null && device.Identifier != branelorPositionSource.Device.Identifier))
            {
                Log.Instance.InfoFormat("AndroidPositionSourceSelector: Attempt switching to a different BranelorPositionSource");
                branelorPositionSource.Disconnect();
                // The state is read again after Disconnect because the source can still be
                // connected or disconnecting when the call returns.
                if (branelorPositionSource.IsConnected || branelorPositionSource.IsDisconnecting)
                {
                    _queue_reconnect_device = device;
                    Log.Instance.InfoFormat("AndroidPositionSourceSelector: Device is waiting since we are busy disconnecting");
                }
                else
                {
                    branelorPositionSource.Device = device;
                    // The connection the user chose is confirmed with a toast.
                    _displayToast = true;
                    branelorPositionSource.Connect();
                }
            }
            // The source becomes the system-wide one in every case, including while a reconnect is
            // still queued.
            ApplicationController.Instance.PositionSource = branelorPositionSource;
        }

        private void OnBranelorConnectionStateChanged(Brimeto.MGISSDK.Positions.ConnectionState connectionState)
        {
            switch (connectionState)
            {
                case Brimeto.MGISSDK.Positions.ConnectionState.Failed:
                    Log.Instance.InfoFormat("AndroidPositionSourceSelector: Failed to connect to BranelorPositionSource");
                    // A failure drops any queued device and any pending toast before the alert is
                    // shown.
                    _displayToast = false;
                    _queue_reconnect_device = null;
                    OnFail();
                    break;
                case Brimeto.MGISSDK.Positions.ConnectionState.Connected:
                    if (_branelorPositionSource != null)
                    {
                        // only add this device if it does not exist
                        var device = _branelorPositionSource.Device;
                        var existingDevices = SettingsManager.Instance.RecentDevicesList;
                        // Devices are matched by identifier, so reconnecting to a known receiver
                        // neither duplicates its entry nor refreshes its stored time.
                        if (!existingDevices.Exists((d) => d.Identifier == device.Identifier))
                        {
                            var dInfo = new DeviceInfo(device.Name, device.Identifier, device.Model, DateTime.Now);
                            existingDevices.Add(dInfo);
                            // The list is assigned back to the setting so the added entry is
                            // stored.
                            SettingsManager.Instance.RecentDevicesList = existingDevices;
                        }
                        // A toast appears only when a connect started here set the flag, and only
                        // if CustomActivityBase has a current activity. The flag is cleared after
                        // every Connected state.
                        if (_displayToast)
                        {
                            var activity = CustomActivityBase.CurrentActivity;
                            if (activity != null)
                            {
                                Toast.MakeText(activity, TerraFlexStrings.ConnectedToReceiverFormat(device.Name), ToastLength.Long).Show();
                            }
                        }
                    }
                    _displayToast = false;
                    break;
                case Brimeto.MGISSDK.Positions.ConnectionState.Disconnected:
                    // Only a device queued by the private overload triggers a reconnect; a
                    // disconnect with nothing queued is ignored.
                    if (_branelorPositionSource != null && _queue_reconnect_device != null)
                    {
                        _branelorPositionSource.Device = _queue_reconnect_device;
                        _displayToast = true;
                        _branelorPositionSource.Connect();
                        ApplicationController.Instance.PositionSource = _branelorPositionSource;
                        Log.Instance.InfoFormat("AndroidPositionSourceSelector: Disconnected from old position source and now connecting to new");
                        _queue_reconnect_device = null;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shown through the registered IAlertService after any failed BRANELOR connection.
        /// </summary>
        private void OnFail()
        {
            var title = TerraFlexStrings.BluetoothConnectionErrorTitle;
            var message = TerraFlexStrings.BluetoothConnectionErrorMessage;
            Services.Get<IAlertService>().Show(title, message);
        }

        #endregion

        #region Private Variables
        /// <summary>
        /// Shared settings store written by every Select method.
        /// </summary>
        private SettingsManager _settingsManager = SettingsManager.Instance;
		/// <summary>
		/// Device waiting for the old BRANELOR connection to finish disconnecting; null when
		/// nothing is queued.
		/// </summary>
		private ISupportedDevice _queue_reconnect_device;
	    /// <summary>
	    /// Set when a connect is started from this class and cleared on Connected or Failed.
	    /// </summary>
	    private bool _displayToast;

        /// <summary>
        /// Cached per-type sources, created on first selection and reused afterwards.
        /// </summary>
        private BranelorPositionSource _branelorPositionSource;
        private SsiPositionSource _ssiPositionSource;
        private AndroidPositionSource _androidPositionSource;
	    #endregion
	}
}
