/*
 * Discovers nearby Bluetooth devices through the Android adapter and lists devices that are
 * already paired, wrapping each platform device in a Device. Subscribing to DeviceDiscovered and
 * DiscoveryComplete registers one lazily created DiscoveryReceiver for the found, started and
 * finished broadcasts once both events have a handler. It unregisters the receiver once both
 * events are empty again. Discover asks the adapter to start a scan; the receiver collects the
 * devices it finds and raises DeviceDiscovered for each one. On the finished broadcast it hands
 * its set to SetDeviceCache and raises DiscoveryComplete. Every adapter access goes through the
 * Adapter property, which throws AdapterNotAvailableException when Bluetooth is absent or switched
 * off.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

using Android.Bluetooth;
using Android.Content;


using AndroidAppContext = Android.App.Application;

using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    public class BluetoothManagement : IDiscovery, IDeviceCatalog
    {
        #region Private attributes

        /// <summary>
        /// Guards _deviceCache; the getter creates the list on first read and the setter replaces
        /// it with a copy.
        /// </summary>
        private readonly object _deviceCacheLock = new object();
        private IList<ISupportedDevice> _deviceCache;

        private object _deviceDiscoveredLock = new object();
        private ProtectedEventHandler<DeviceEventArgs> _deviceDiscovered;

        private object _discoveryCompleteLock = new object();
        private ProtectedEventHandler _discoveryComplete;

        /// <summary>
        /// Created on the first read of Value, which happens when the receiver is first registered;
        /// creating it also raises DiscoveryStarted.
        /// </summary>
        private readonly Lazy<DiscoveryReceiver> _receiver;
        /// <summary>
        /// Set when a subscribe path registers the receiver and cleared on unregister, so adding
        /// more handlers does not register the same receiver a second time.
        /// </summary>
        private bool _isReceiverRegistered;
        private readonly IDeviceMetadata _metadata;
        private ProtectedEventHandler _discoveryStarted;

        #endregion

        /// <summary>
        /// The metadata store is passed on to every Device built here and to the receiver, which
        /// builds its own Device instances from found broadcasts.
        /// </summary>
        public BluetoothManagement(IDeviceMetadata metadata)
        {
            _receiver = new Lazy<DiscoveryReceiver>(Create);
            _metadata = metadata;
        }

        /// <summary>
        /// Never returns null, because a missing list is replaced by an empty one under the lock.
        /// The getter returns the live list, so a caller that clears it, as Discover does, changes
        /// the cache itself. The setter stores a fresh copy of the given sequence, so later changes
        /// to the source do not show here; a null value makes the List constructor throw.
        /// </summary>
        public IList<ISupportedDevice> DiscoveredDeviceCache
        {
            get
            {
                lock (_deviceCacheLock)
                {
                    _deviceCache = _deviceCache ?? new List<ISupportedDevice>();
                    return _deviceCache;
                }
            }
            set
            {
                lock (_deviceCacheLock)
                {
                    _deviceCache = new List<ISupportedDevice>(value);
                }
            }
        }

        /// <summary>
        /// Builds a Device for a known address without scanning; Adapter throws
        /// AdapterNotAvailableException when Bluetooth is missing or disabled, and any failure from
        /// GetRemoteDevice reaches the caller unchanged.
        /// </summary>
        public ISupportedDevice Create(string identifier)
        {
            try
            {
                var device = Adapter.GetRemoteDevice(identifier);
                return new Device(device, _metadata);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Factory for the Lazy receiver, so it runs once, on the first registration. It raises
        /// DiscoveryStarted at that moment rather than on each scan, and wires the receiver back to
        /// this instance's publish methods and to SetDeviceCache.
        /// </summary>
        private DiscoveryReceiver Create()
        {
            Log.Instance(this).Trace("Receiver created");
            _discoveryStarted.Publish();
            return new DiscoveryReceiver(PublishDiscovered, PublishComplete, SetDeviceCache, _metadata);
        }

        private void PublishDiscovered(DeviceEventArgs args)
        {
			_deviceDiscovered.Publish(args);
        }

        private void PublishComplete()
        {
			_discoveryComplete.Publish();
        }

        /// <summary>
        /// Called by the receiver when a scan finishes. It stores a copy of the found set, so the
        /// receiver can clear its own set for the next scan without emptying the cache, and it
        /// records the finish time in UTC.
        /// </summary>
        private void SetDeviceCache(IEnumerable<ISupportedDevice> cache)
        {
            DiscoveredDeviceCache = new List<ISupportedDevice>(cache);
            LastDiscoveryPerformed = DateTime.UtcNow;
        }

        #region Implementation of IDeviceCatalog

        /// <summary>
        /// Builds a new dictionary of paired devices on each read, keyed by Device.Identifier,
        /// which is the adapter address. If the adapter is unavailable or anything in the loop
        /// throws, the error is logged and the entries added so far are returned, possibly none. A
        /// duplicate identifier would throw from Add and end the loop the same way. The result is
        /// read-only.
        /// </summary>
        public IDictionary<string, ISupportedDevice> KnownDevices
        {
            get
            {
                Log.Instance(this).Trace("Enumerating paired devices");
                Dictionary<string, ISupportedDevice> result = new Dictionary<string, ISupportedDevice>();

                try
                {
                    foreach (BluetoothDevice btDevice in Adapter.BondedDevices)
                    {
                        var cDevice = new Device(btDevice, _metadata);
                        result.Add(cDevice.Identifier, cDevice);
                    }
                }
                catch (Exception e)
                {
                    Log.Instance(this).Error(e);
                }

                return new ReadOnlyDictionary<string, ISupportedDevice>(result);
            }
        }

        public event ProtectedEventHandler<DeviceEventArgs> DeviceDiscovered
        {
            add
            {
                lock (_deviceDiscoveredLock)
                {
                    _deviceDiscovered += value;
                    // The receiver is registered only once both events have a subscriber, and is
                    // not registered again while it is already registered.
                    bool isReceiverNeeded = (_deviceDiscovered != null) && (_discoveryComplete != null);
                    if (isReceiverNeeded && !_isReceiverRegistered)
                    {
                        // The same receiver instance is registered twice: once for found-device
                        // broadcasts, and once for discovery finished and started. Reading Value
                        // here is what first creates the receiver.
                        var filter = new Android.Content.IntentFilter(BluetoothDevice.ActionFound);
                        // keep a reference to the receiver so that the gc does not clean it up
                        AndroidAppContext.Context.RegisterReceiver(_receiver.Value, filter);

                        filter = new Android.Content.IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                        filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
                        AndroidAppContext.Context.RegisterReceiver(_receiver.Value, filter);
                        _isReceiverRegistered = true;
                    }
                }
            }
            remove
            {
                lock (_deviceDiscoveredLock)
                {
                    _deviceDiscovered -= value;
                    // Unregistering runs only when neither event has a handler left and the
                    // receiver was ever created. A failed unregister is logged and ignored, and
                    // the flag is cleared either way, so a later subscription can register again.
                    bool isReceiverNoLongerNeeded = (_discoveryComplete == null) && (_deviceDiscovered == null);
                    if (isReceiverNoLongerNeeded && _receiver.IsValueCreated)
                    {
                        try
                        {
                            AndroidAppContext.Context.UnregisterReceiver(_receiver.Value);
                        }
                        catch (Exception e)
                        {
                            Log.Instance(this).DebugFormat(
                                "Unregistered receiver for the Device Discovered intent threw exception. Most likely already unregistered. \r\n {0}",
                                e.StackTrace);
                        }
                        _isReceiverRegistered = false;
                    }
                }
            }
        }

        #endregion Implementation of IDeviceCatelog

        #region Implementation of IDiscovery

        /// <summary>
        /// Set by SetDeviceCache at the end of each scan the receiver sees; null until then.
        /// </summary>
        public DateTime? LastDiscoveryPerformed { get; set; }

        /// <summary>
        /// Reads the adapter on every call, so it throws AdapterNotAvailableException rather than
        /// returning false when Bluetooth is missing or off.
        /// </summary>
        public bool IsDiscovering
        {
            get
            {
                try
                {
					return Adapter.IsDiscovering;
                }
                catch
                {
                    throw; 
                }
            }
        }

        /// <summary>
        /// Resolved on every access and never cached. On API level 17 or lower the static default
        /// adapter is used; above that, the adapter comes from the BluetoothManager system service.
        /// It throws instead of returning an adapter that is null or disabled, so every caller must
        /// expect AdapterNotAvailableException.
        /// </summary>
        private BluetoothAdapter Adapter
        {
            get
            {
                BluetoothAdapter adapter;
            
                if ((int)global::Android.OS.Build.VERSION.SdkInt <= 17)
                {
                    adapter = BluetoothAdapter.DefaultAdapter;
                }
                else
                {
					var manager = (BluetoothManager)AndroidAppContext.Context.GetSystemService("bluetooth");
                    adapter = manager.Adapter;
                }

				if (adapter == null)
				{
					Log.Instance(this).Info("Bluetooth support not available!");
					throw new AdapterNotAvailableException("Bluetooth support not available!", new System.Exception("Not Available"));
				}
				else if (adapter.IsEnabled == false)
				{
					Log.Instance(this).Info("Bluetooth adapter not enabled.");
					throw new AdapterNotAvailableException("Bluetooth adapter not enabled.",new System.Exception("Not Enabled"));
				}

                return adapter;
            }
        }

        /// <summary>
        /// A scan that is already running is cancelled before a new one starts. The cache is
        /// emptied in place before starting, so DiscoveredDeviceCache reads as empty until the
        /// receiver replaces it on the finished broadcast.
        /// </summary>
        public void Discover()
        {
            if (Adapter.IsDiscovering)
            {
                Adapter.CancelDiscovery();
            }

            DiscoveredDeviceCache.Clear();
            Adapter.StartDiscovery();
        }

        /// <summary>
        /// Cancels only when a scan is running; otherwise it does nothing beyond the adapter
        /// checks.
        /// </summary>
        public void CancelDiscovery()
        {
            if (Adapter.IsDiscovering)
            {
                Adapter.CancelDiscovery();
            }
        }

        /// <summary>
        /// Follows the same receiver registration rule as DeviceDiscovered, but under this event's
        /// own lock.
        /// </summary>
        public event ProtectedEventHandler DiscoveryComplete
        {
            add
            {
                lock (_discoveryCompleteLock)
                {
                    _discoveryComplete += value;
                    var isReceiverNeeded = _deviceDiscovered != null && _discoveryComplete != null;
                    if (isReceiverNeeded && !_isReceiverRegistered)
                    {
                        var filter = new Android.Content.IntentFilter(BluetoothDevice.ActionFound);
                        // keep a reference to the receiver so that the gc does not clean it up
                        AndroidAppContext.Context.RegisterReceiver(_receiver.Value, filter);

                        filter = new Android.Content.IntentFilter(BluetoothAdapter.ActionDiscoveryFinished);
                        filter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);
                        AndroidAppContext.Context.RegisterReceiver(_receiver.Value, filter);
                        _isReceiverRegistered = true;
                    }
                }
            }
            remove
            {
                lock (_discoveryCompleteLock)
                {
                    _discoveryComplete -= value;
                    var isReceiverNoLongerNeeded = (_discoveryComplete == null) && (_deviceDiscovered == null);
                    if (isReceiverNoLongerNeeded && _receiver.IsValueCreated)
                    {
                        try
                        {
                            AndroidAppContext.Context.UnregisterReceiver(_receiver.Value);
                        }
                        catch (Exception e)
                        {
                            Log.Instance(this).DebugFormat(
                                "Unregistered receiver for the Discovery finished intent threw exception. Most likely already unregistered. \r\n {0}",
                                e.StackTrace);
                        }
                        _isReceiverRegistered = false;
                    }
                }
            }
        }

        /// <summary>
        /// Plain add and remove, with no lock and no receiver registration. The event is published
        /// only from Create, which runs once, so only handlers present when the receiver is first
        /// created see it.
        /// </summary>
        public event ProtectedEventHandler DiscoveryStarted
        {
            add
            {
                _discoveryStarted += value;
            }

            remove
            {
                _discoveryStarted -= value;
            }
        }


        #endregion

        /// <summary>
        /// Android broadcast receiver that tracks one scan at a time. A started broadcast empties
        /// its set, and each found broadcast adds a Device and raises the found callback. The
        /// finished broadcast passes the set to the cache setter and raises the completion
        /// callback.
        /// </summary>
        private class DiscoveryReceiver : BroadcastReceiver
        {
            private readonly Action<DeviceEventArgs> _fireDeviceFound;
            private readonly Action _fireDiscoveryComplete;
            /// <summary>
            /// Set semantics rely on Device equality by identifier, so a device reported twice in
            /// one scan is stored once, while the found callback still fires for every report.
            /// </summary>
            private readonly HashSet<ISupportedDevice> _devices;
            private readonly Action<IEnumerable<ISupportedDevice>> _cacheSetter;
            private readonly IDeviceMetadata _metadata;
          
            public DiscoveryReceiver(Action<DeviceEventArgs> fireDeviceFound, Action fireDiscoveryComplete, Action<IEnumerable<ISupportedDevice>> cacheSetter, IDeviceMetadata metadata)
            {
                _fireDeviceFound = fireDeviceFound;
                _fireDiscoveryComplete = fireDiscoveryComplete;
                _cacheSetter = cacheSetter;
                _devices = new HashSet<ISupportedDevice>();
                _metadata = metadata;
            }

            public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
            {
                Log.Instance(this).TraceFormat("Called with {0} intent", intent);
                switch (intent.Action)
                {
                    case BluetoothDevice.ActionFound:
                        // Devices whose BluetoothClass is null are skipped entirely: they get no
                        // set entry and raise no event.
                        var btDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                        if (btDevice.BluetoothClass == null)
                            break;
                        var device = new Device(btDevice, _metadata);

                        _devices.Add(device);
                        Log.Instance(this).DebugFormat("GNSS Device {0} found, calling subscribers", device);
                        _fireDeviceFound(new DeviceEventArgs(device));
                        break;

                    // Arrives through the discovery-started action registered by the subscribe
                    // paths above, so each scan starts from an empty set.
                    case BluetoothAdapter.ActionDiscoveryStarted:
                        _devices.Clear();
                        break;

                    case BluetoothAdapter.ActionDiscoveryFinished:
                        // The live set is passed on; SetDeviceCache copies it, which matters
                        // because the next started broadcast clears this set.
                        _cacheSetter(_devices);
                        _fireDiscoveryComplete();
                        break;
                }
            }
        }
    }
}
