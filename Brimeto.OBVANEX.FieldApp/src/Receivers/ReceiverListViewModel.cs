using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Resources;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The receivers the user can connect to: the recent ones, the paired ones, those a Bluetooth
    /// scan finds, the Blue Bottle and the device's own location service. The row of the source in
    /// use shows its connection state; choosing a row switches the source through the
    /// IPositionSourceSelector.
    /// </summary>
    public class ReceiverListViewModel : ViewModelBaseEx
    {
        private readonly List<ISupportedDevice> _discovered = new List<ISupportedDevice>();
        private bool _isDiscovering;
        private IPositionSource _positionSource;

        public ReceiverListViewModel()
        {
            ReceiverList = new ObservableCollection<ReceiverListItemBase>();
            ItemSelectedCommand = new RelayCommand<ReceiverListItemBase>(SelectItem);
            // Follows every later change of the application's position source, and watches the
            // current one right away.
            ApplicationController.Instance.PositionSourceChanged += (sender, e) => WatchPositionSource();
            WatchPositionSource();
        }

        public ObservableCollection<ReceiverListItemBase> ReceiverList { get; private set; }

        /// <summary>
        /// The screen's discovery receiver, used to stop a scan before connecting.
        /// </summary>
        public BluetoothReceiver BluetoothReceiver { get; set; }

        public RelayCommand<ReceiverListItemBase> ItemSelectedCommand { get; private set; }

        private static IDeviceCatalog Catalog
        {
            get { return Services.Get<IDeviceCatalog>(); }
        }

        private static IPositionSourceSelector Selector
        {
            get { return Services.Get<IPositionSourceSelector>(); }
        }

        /// <summary>
        /// Lists the receivers known now and starts a new Bluetooth scan when Bluetooth is on.
        /// </summary>
        public void StartDiscovery()
        {
            // Cleared before a new scan, so the Available group lists only the devices found by
            // this scan.
            _discovered.Clear();
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter != null && adapter.IsEnabled)
            {
                if (adapter.IsDiscovering)
                {
                    // A scan already running is cancelled so that the scan is started afresh.
                    adapter.CancelDiscovery();
                }
                adapter.StartDiscovery();
            }
            // The list is rebuilt even when Bluetooth is off or missing, so the recent rows and
            // the Other rows still show.
            UpdateList();
        }

        public void ClearRecentList()
        {
            SettingsManager.Instance.RecentDevicesList = new List<DeviceInfo>();
            UpdateList();
        }

        public void OnDiscoveryChanged(bool isDiscovering)
        {
            _isDiscovering = isDiscovering;
            UpdateList();
        }

        public void OnDeviceFound(string identifier)
        {
            // A device reported again during the same scan is ignored, so Catalog.Create runs once
            // per identifier per scan.
            if (_discovered.Any(d => d.Identifier == identifier))
            {
                return;
            }
            _discovered.Add(Catalog.Create(identifier));
            UpdateList();
        }

        private void WatchPositionSource()
        {
            if (_positionSource != null)
            {
                // Unhooked from the old source, so a replaced source no longer triggers rebuilds.
                _positionSource.ConnectionStateChanged -= OnConnectionStateChanged;
            }
            _positionSource = ApplicationController.Instance.PositionSource;
            if (_positionSource != null)
            {
                _positionSource.ConnectionStateChanged += OnConnectionStateChanged;
            }
            UpdateList();
        }

        private void OnConnectionStateChanged(ConnectionState connectionState)
        {
            UpdateList();
        }

        private void SelectItem(ReceiverListItemBase item)
        {
            var receiver = item as ReceiverListItem;
            if (receiver != null)
            {
                if (BluetoothReceiver != null)
                {
                    // Any running scan is stopped before the connection is tried.
                    BluetoothReceiver.CancelDiscovery();
                }
                Log.Instance.InfoFormat("Receiver chosen: {0} ({1})", receiver.DeviceName, receiver.Identifier);
                try
                {
                    Selector.SelectBranelorPositionSource(new DeviceInfo(receiver.DeviceName, receiver.Identifier, receiver.DeviceModel, DateTime.Now));
                }
                catch (AdapterNotAvailableException ex)
                {
                    Log.Instance.Error("Bluetooth not available", ex);
                    AlertService.Show(TerraFlexStrings.BluetoothDisabled, TerraFlexStrings.PleaseEnableBluetooth);
                }
            }
            else if (item is ReceiverListItemInternal)
            {
                Selector.SelectInternalPositionSource();
            }
            else if (item is ReceiverListItemBlueBottle)
            {
                Selector.SelectSsiPositionSourceBlueBottle();
            }
            // Rebuilt after every choice, so the selected row and its status follow the new
            // source.
            UpdateList();
        }

        /// <summary>
        /// Rebuilds the rows; a receiver is listed once, in the first group it belongs to.
        /// </summary>
        private void UpdateList()
        {
            var rows = new List<ReceiverListItemBase>();
            // HashSet.Add returns false for an identifier already listed, so each device shows
            // only in the first group it reaches, in the order recent, paired, available.
            var listed = new HashSet<string>();

            var recent = SettingsManager.Instance.RecentDevicesList;
            // The Recent heading appears only when there is a recent device. The Paired heading
            // appears only when Bluetooth is on and some paired device is not already recent. The
            // Available heading always appears and animates while a scan runs.
            if (recent.Count > 0)
            {
                rows.Add(new ReceiverListHeading { HeadingName = "Recent receivers" });
                foreach (var device in recent.Where(d => listed.Add(d.Identifier)))
                {
                    rows.Add(CreateItem(device.Identifier, device.Name, device.Model));
                }
            }

            var paired = new List<ISupportedDevice>();
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter != null && adapter.IsEnabled)
            {
                paired.AddRange(Catalog.KnownDevices.Values.Where(d => listed.Add(d.Identifier)));
            }
            if (paired.Count > 0)
            {
                rows.Add(new ReceiverListHeading { HeadingName = "Paired receivers" });
                rows.AddRange(paired.Select(d => CreateItem(d.Identifier, d.Name, d.Model)));
            }

            rows.Add(new ReceiverListHeading { HeadingName = "Available receivers", HasAnimation = true, IsAnimating = _isDiscovering });
            rows.AddRange(_discovered.Where(d => listed.Add(d.Identifier)).Select(d => CreateItem(d.Identifier, d.Name, d.Model)));

            rows.Add(new ReceiverListHeading { HeadingName = TerraFlexStrings.Other });
            var source = ApplicationController.Instance.PositionSource;
            // The internal row is always listed; its status text appears only while it is the
            // source in use.
            bool internalInUse = source is AndroidPositionSource;
            rows.Add(new ReceiverListItemInternal
            {
                Name = SettingsManager.InternalReceiverDisplayName,
                IsSelected = internalInUse,
                DeviceConnectionStatus = internalInUse ? StatusText(source.ConnectionState) : string.Empty
            });
            // The Blue Bottle is reached only through the receiver driver SDK, which needs its licence.
            if (!SsiPositionSource.LicenseError)
            {
                // The row counts as in use only when the source is an SsiPositionSource and the
                // saved source name is the Blue Bottle's.
                bool blueBottleInUse = source is SsiPositionSource && SettingsManager.Instance.PositionSourceName == SettingsManager.BlueBottleName;
                rows.Add(new ReceiverListItemBlueBottle
                {
                    Name = SettingsManager.BlueBottleName,
                    IsSelected = blueBottleInUse,
                    DeviceConnectionStatus = blueBottleInUse ? StatusText(source.ConnectionState) : string.Empty
                });
            }

            // The same collection is emptied and refilled, so bound views keep their reference;
            // each Add raises its own change.
            ReceiverList.Clear();
            foreach (var row in rows)
            {
                ReceiverList.Add(row);
            }
        }

        private static ReceiverListItem CreateItem(string identifier, string name, string model)
        {
            var item = new ReceiverListItem { Identifier = identifier, DeviceName = name, DeviceModel = model, DeviceConnectionStatus = string.Empty };
            // A row is selected only when the current source is a BranelorPositionSource whose
            // device has this identifier.
            var source = ApplicationController.Instance.PositionSource as BranelorPositionSource;
            if (source != null && source.Device != null && source.Device.Identifier == identifier)
            {
                item.IsSelected = true;
                item.DeviceConnectionStatus = StatusText(source.ConnectionState);
            }
            return item;
        }

        private static string StatusText(ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Connecting:
                    return "Connecting";
                case ConnectionState.Connected:
                    return "Connected";
                case ConnectionState.Disconnecting:
                    return "Disconnecting";
                case ConnectionState.Failed:
                    return TerraFlexStrings.ConnectionFailed;
                // Any other state shows no text.
                default:
                    return string.Empty;
            }
        }
    }
}
