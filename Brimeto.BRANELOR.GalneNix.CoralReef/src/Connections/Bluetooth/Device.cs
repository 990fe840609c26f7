/*
 * Wraps one Android BluetoothDevice as a catalog device and opens a serial data stream to it.
 * Create first makes sure the device is bonded, waiting on a BondedBroadcastReceiver for the
 * bond-state broadcast. It then stops any running adapter scan through a
 * DiscoveryBroadcastReceiver. Finally it tries RFCOMM connections for each listed profile in order
 * and returns a BluetoothStream on the first success. Both helper receivers are registered only
 * for the length of their wait and are unregistered in finally blocks. Model is read from and
 * written to the shared metadata store under the device's identifier, which is its address.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

using Android.Bluetooth;
using Android.Content;


using Java.IO;
using Java.Lang;
using Java.Util;


using AndroidAppContext = Android.App.Application;

using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    [ComVisible(false)]
    public sealed class Device : DeviceSkeleton<Device>, ISupportedDevice
    {
        #region Evil bits

        /// <summary>
        /// Upper bound for each bond wait. On the path before KitKat, an already bonded device can
        /// wait twice, once for the removal and once for the new bond, for up to 90 seconds in
        /// total.
        /// </summary>
        private static readonly TimeSpan BondingTimeout = TimeSpan.FromSeconds(45);

        #endregion END: Evil bits

        #region Attributes

        private readonly BluetoothDevice _device;
        private readonly IDeviceMetadata _metadata;
        /// <summary>
        /// Tried in array order by Create, GNSS first and then SPP; the first profile whose socket
        /// connects wins.
        /// </summary>
        private readonly Tuple<string, UUID>[] _supportedProfiles = new[]
            {
                Tuple.Create("GNSS", UUID.FromString("00001136-0000-1000-8000-00805F9B34FB")),
                Tuple.Create("SPP", UUID.FromString("00001101-0000-1000-8000-00805F9B34FB")), 
            };
        #endregion END: Attributes


        /// <summary>
        /// The identifier passed to the base is the device address, so equality and hashing of
        /// Device follow the address.
        /// </summary>
        public Device(BluetoothDevice device, IDeviceMetadata metadata)
            : base(device.Address)
        {
            _device = device;
            _metadata = metadata;
        }

        /// <summary>
        /// Colons in the address become dashes so that the address can serve as the host of a bth
        /// URI.
        /// </summary>
        public Uri ConnectionUri
        {
            get
            {
				// example: "bth://aa-bb-cc-dd-ee-ff"
				var dash = _device.Address.Replace(':', '-');
                var uri = new UriBuilder("bth", dash);
				return uri.Uri;
            }
        }

        public override string Name
        {
            get
            {
                // Falls back to the address when the platform reports no name.
                return _device.Name ?? _device.Address;
            }
        }

        /// <summary>
        /// Reads and writes go to the shared metadata store keyed by Identifier, so every Device
        /// instance for the same address sees the same value. The getter returns whatever
        /// TryGetValue put in its out argument, without checking its result.
        /// </summary>
        public string Model
        {
            get
            {
                string value;
                _metadata.TryGetValue(Identifier, out value);
                return value;
            }
            set
            {
                _metadata.TrySetValue(Identifier, value);
            }
        }

        /// <summary>
        /// Registers a receiver for bond-state broadcasts before starting the bond, so a state
        /// change that arrives quickly is not missed. The version check picks the reflection path
        /// below KitKat and the public API otherwise. A false result, from either a failed bond or
        /// a timeout, becomes ConnectionFailureException. The receiver is unregistered and its
        /// events are disposed whether or not bonding worked.
        /// </summary>
        private void EnsureBondedState()
        {
            var bondedReceiver = new BondedBroadcastReceiver(_device.Address);
            try
            {
                AndroidAppContext.Context.RegisterReceiver(bondedReceiver, new IntentFilter(BluetoothDevice.ActionBondStateChanged));

                var created = global::Android.OS.Build.VERSION.SdkInt < global::Android.OS.BuildVersionCodes.Kitkat
                    ? BondDeviceOlderThanKitKat(bondedReceiver)
                    : BondDeviceKitKatAndAbove(bondedReceiver);

                if (!created)
                {
                    throw new ConnectionFailureException("Failed to create a bond");
                }
            }
            finally
            {
                AndroidAppContext.Context.UnregisterReceiver(bondedReceiver);
                bondedReceiver.CleanUp();
            }
        }

        /// <summary>
        /// An existing bond returns true at once, without waiting. Otherwise the result of
        /// CreateBond is only logged, and the answer comes from the receiver: true once a Bonded
        /// broadcast for this address arrives, false on a None or unknown state, or false after 45
        /// seconds.
        /// </summary>
        private bool BondDeviceKitKatAndAbove(BondedBroadcastReceiver bondedReceiver)
        {
            Log.Instance(this).InfoFormat("[BondDeviceKitKatAndAbove] Device Current Bond State: {0}", _device.BondState);
            if (_device.BondState == Android.Bluetooth.Bond.Bonded)
            {
                return true;
            }

            var createBondResult = _device.CreateBond();
            Log.Instance(this).DebugFormat("CreateBond returned {0}", createBondResult);
            var result = bondedReceiver.WaitForBondResult(BondingTimeout);
            return result;
        }

        /// <summary>
        /// Calls removeBond and createBond through reflection on the device's Java class. An
        /// existing bond is removed first; the receiver signals on the None state, and Reset clears
        /// both signals so the following wait reflects only the new bond attempt. Unlike the KitKat
        /// path, this path always bonds anew.
        /// </summary>
        private bool BondDeviceOlderThanKitKat(BondedBroadcastReceiver bondedReceiver)
        {
            var classType = _device.Class;
            Log.Instance(this).InfoFormat("[BondDeviceOlderThanKitKat] Device Current Bond State: {0}", _device.BondState);
            if (_device.BondState == Android.Bluetooth.Bond.Bonded)
            {
                
                var removeBondMethod = classType.GetMethod("removeBond", null);
                var removeBondResult = removeBondMethod.Invoke(_device, null);

                Log.Instance(this).DebugFormat("RemovedBond returned {0}", removeBondResult);
                var removeBondWaitResult = bondedReceiver.WaitForBondResult(BondingTimeout);
                Log.Instance(this).DebugFormat("Device is bonded: {0} (expecting false)", removeBondWaitResult);
                bondedReceiver.Reset();
            }

            var createMethod = classType.GetMethod("createBond", null);
            var createBondResult = createMethod.Invoke(_device, null);

            Log.Instance(this).DebugFormat("CreateBond returned {0}", createBondResult);
            

            return bondedReceiver.WaitForBondResult(BondingTimeout);
        }

        /// <summary>
        /// The order is bond first, then stop discovery, then connect, so a running scan is stopped
        /// before any socket connects. For each failed profile the socket is closed, a failure to
        /// close is only logged, and the next profile is tried. Only a Java IOException moves on to
        /// the next profile; other exceptions leave the method. When every profile fails,
        /// ConnectionFailureException is thrown.
        /// </summary>
        public Stream Create()
        {
            EnsureBondedState();

			using (var discoveryReceiver = new DiscoveryBroadcastReceiver())
			{
				// PLAT-57777: In Android Bluetooth GNSS device shows discovery state on if bluetooth settings is on from Android side.
                // need to ensure that discovery is off, even if it never finished
				discoveryReceiver.WaitForDiscoveryToFinishOrTimeout();
			}
            foreach (var profile in _supportedProfiles)
            {
                var bluetoothSocket = _device.CreateRfcommSocketToServiceRecord(profile.Item2);
                try
                {
                    bluetoothSocket.Connect();
                    Log.Instance(this).DebugFormat("Connected to {0} on profile {1}", Identifier, profile.Item1);
                    return new BluetoothStream(bluetoothSocket);
                }
                catch (Java.IO.IOException e)
                {
                    try
                    {
                        bluetoothSocket.Close();
                    }
                    catch (System.Exception ex)
                    {
                        Log.Instance(this).Error("Failed to close the socket during error handling in socket creation", ex);
                    }
                    Log.Instance(this).Error(string.Format("Failed to connect to device: {0} using profile: {1}", _device.Address, profile.Item1), e);
                    continue;
                }
            }
            throw new ConnectionFailureException("Failed to connect");
        }
    }

    /// <summary>
    /// Waits up to about one second for an ongoing adapter scan to stop before a connection
    /// attempt, choosing the adapter by the same API level 17 rule as BluetoothManagement.Adapter.
    /// </summary>
    [System.Reflection.Obfuscation(Feature="renaming", Exclude=true)]
    internal class DiscoveryBroadcastReceiver : BroadcastReceiver, IDisposable
    {
        /// <summary>
        /// Stays unset until a discovery finished broadcast arrives; Dispose disposes it and sets
        /// it to null.
        /// </summary>
        ManualResetEventSlim _discoveryFinished;
        BluetoothAdapter _adapter;

        public DiscoveryBroadcastReceiver()
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt <= 17)
            {
                _adapter = BluetoothAdapter.DefaultAdapter;
            }
            else
            {
                var manager = (BluetoothManager)AndroidAppContext.Context.GetSystemService("bluetooth");
                _adapter = manager.Adapter;
            }
            _discoveryFinished = new ManualResetEventSlim(false);
        }

        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            if (intent.Action == BluetoothAdapter.ActionDiscoveryFinished)
            {
                Log.Instance(this).Trace("Discovery Finished");
                _discoveryFinished.Set();
            }
        }

        /// <summary>
        /// Returns at once when no scan is running. Otherwise the receiver is registered before
        /// CancelDiscovery so the finished broadcast cannot be missed. The 1000 ms wait happens
        /// only if the adapter still reports discovering after the cancel call. The receiver is
        /// unregistered in all cases, and a scan still running afterwards is logged, not treated as
        /// an error.
        /// </summary>
        public void WaitForDiscoveryToFinishOrTimeout()
        {
            if (!_adapter.IsDiscovering)
            {
                return;
            }

            try
            {
                Log.Instance(this).Debug("Cancelling current bluetooth discovery to prevent connection failures");
                AndroidAppContext.Context.RegisterReceiver(this, new IntentFilter(BluetoothAdapter.ActionDiscoveryFinished));
                _adapter.CancelDiscovery();
             
                if (_adapter.IsDiscovering)
                {
                    _discoveryFinished.Wait(1000);
                }
            }
            finally
			{
				AndroidAppContext.Context.UnregisterReceiver(this);
            }
            if (_adapter.IsDiscovering)
            {
                Log.Instance(this).Warn("Tried to stop discovery before connecting, but still discovering");
            }
        }

        /// <summary>
        /// Explicit implementation, so it is reached through IDisposable, as the using block in
        /// Device.Create does; repeated calls do nothing more because the field is set to null.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_discoveryFinished != null)
            {
                _discoveryFinished.Dispose();
                _discoveryFinished = null;
            }
        }
    }


    /// <summary>
    /// Turns bond-state broadcasts for one address into two signals, bonded and failed, that
    /// WaitForBondResult blocks on.
    /// </summary>
    [System.Reflection.Obfuscation(Feature="renaming", Exclude=true)]
    internal class BondedBroadcastReceiver : BroadcastReceiver
    {
        ManualResetEventSlim _bondedSuccessfully;
        ManualResetEventSlim _bondingFailed;
        string _address;

        public BondedBroadcastReceiver(string address)
        {
            _address = address;
            _bondedSuccessfully = new ManualResetEventSlim();
            _bondingFailed = new ManualResetEventSlim();
        }

        /// <summary>
        /// Clears both signals so that a later wait is not satisfied by an earlier transition, as
        /// used between removing a bond and creating it again.
        /// </summary>
        public void Reset()
        {
            _bondedSuccessfully.Reset();
            _bondingFailed.Reset();
        }
        /// <summary>
        /// Broadcasts for other actions or other addresses are ignored. A missing bond-state extra
        /// reads as -1 and falls to the default case, as do None and any other value, setting the
        /// failure signal. Bonding leaves both signals unset, so the wait continues.
        /// </summary>
        public override void OnReceive(Android.Content.Context context, Android.Content.Intent intent)
        {
            if (BluetoothDevice.ActionBondStateChanged != intent.Action)
            {
                return;
            }
            var btDevice = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
            if (btDevice.Address != _address)
            { 
                return;
            }

            var prevBondState = intent.GetIntExtra(BluetoothDevice.ExtraPreviousBondState, -1);
            var bondState = intent.GetIntExtra(BluetoothDevice.ExtraBondState, -1);


            switch ((Android.Bluetooth.Bond)bondState)
            {
                case Android.Bluetooth.Bond.Bonded:
                    _bondedSuccessfully.Set();
                    break;

                //still bonding
                case Android.Bluetooth.Bond.Bonding:
                    break;

                case Android.Bluetooth.Bond.None:
                default:
                    //failure, likely the request has been abandoned.
                    _bondingFailed.Set();
                    break;
            }
            
        }

        /// <summary>
        /// Blocks until either signal is set or the timeout passes, then reports only whether the
        /// bonded signal is set, so both a failure and a timeout give false. For example, with a 45
        /// second timeout and a None broadcast after 3 seconds, the wait returns after 3 seconds
        /// with false.
        /// </summary>
        public bool WaitForBondResult(TimeSpan timeout)
        {
            WaitHandle.WaitAny(new[] { _bondedSuccessfully.WaitHandle, _bondingFailed.WaitHandle }, timeout);
            return _bondedSuccessfully.IsSet;
        }


        /// <summary>
        /// Called after unregistering in EnsureBondedState, so no further broadcast reaches the
        /// disposed events.
        /// </summary>
        public void CleanUp()
        {
            _bondedSuccessfully.Dispose();
            _bondingFailed.Dispose();
        }
    }
}
