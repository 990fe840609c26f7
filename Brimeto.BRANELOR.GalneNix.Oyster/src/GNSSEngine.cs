/*
 * Connects to a GNSS receiver in two stages. First, a device detector with a DCOL recogniser
 * probes the supplied connection. When the detector reports a device, a DCOL receiver is built on
 * the connection's work queue, subscribed to and opened. The receiver's Initialised event marks
 * the engine connected and publishes its info and capabilities, while its status events feed the
 * status handlers. Pending option keys and realtime settings are sent right after the receiver
 * opens. Disconnect, a receiver close, a timeout or a failed initialisation tear down receiver and
 * detector under one lock, then report a disconnection if the engine was connected, or a connect
 * failure otherwise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
using Receiver0183Provider = Brimeto.BRANELOR.GalneNix.Oyster.GNSS.BluetoothReceiverPort;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// IsConnected, ReceiverInfo, ReceiverCapabilities, the status properties and _realtimeSettings
    /// are inherited from GNSSEngineCoreBase; this class sets and clears them as the connection
    /// moves through its stages.
    /// </summary>
    public sealed class GNSSEngine : GNSSEngineCoreBase,
        IGNSSEngine,
        GNSS.ReceivedData.IReceiverStatusEvents,
        GNSS.ReceivedData.IEpochDataEvents,
        IRealtimeStatusEvents,
        IDisposable
    {
        /// <summary>
        /// Port numbers paired with indexes 0 to 3 when ConfigureNMEASettings builds its
        /// Receiver0183Provider instances; None is not used there.
        /// </summary>
        private enum DCOLReceiverPorts
        {
            None = 0,
            BluetoothGNSS = 11,
            BluetoothSPP1 = 18,
            BluetoothSPP2 = 19,
            BluetoothSPP3 = 20
        }

        /// <summary>
        /// Backing delegate for ConnectFailed, replaced atomically by the accessors and read once
        /// per publish in PublishConnectFailed.
        /// </summary>
        private ProtectedEventHandler<ConnectFailedReason> _connectFailed;
        /// <summary>
        /// Non-null from Connect until ResetState; Connect uses it as its already-connected guard.
        /// </summary>
        private IConnection _connection;
        /// <summary>
        /// Exists only while detection runs; CloseDetector unsubscribes, disposes and nulls it.
        /// </summary>
        private DeviceDetector _deviceDetector;
        /// <summary>
        /// Created by DoConnection once DCOL is detected; null before that and after CloseReceiver.
        /// </summary>
        private GNSSReceiverBase _receiver;
        /// <summary>
        /// Option key queued by InstallOption while disconnected; DoConnection sends it after
        /// opening the receiver and then clears it.
        /// </summary>
        private IInstallOption _installOption;

        public event ProtectedEventHandler<ConnectFailedReason> ConnectFailed
        {
            // Compare-and-swap loop: a combined delegate is built from a snapshot and stored only
            // if the field still holds that snapshot; otherwise CompareExchange returns the newer
            // value and the loop retries with it, so concurrent adds are not lost.
            add
            {
                //Thread-Safe Code
                ProtectedEventHandler<ConnectFailedReason> initialHandler = _connectFailed;
                ProtectedEventHandler<ConnectFailedReason> currentHandler;
                do
                {
                    currentHandler = initialHandler;
                    ProtectedEventHandler<ConnectFailedReason> newHandler =
                        (ProtectedEventHandler<ConnectFailedReason>) Delegate.Combine(currentHandler, value);
                    initialHandler =
                        Interlocked.CompareExchange(ref _connectFailed, newHandler, currentHandler);
                } while (initialHandler != currentHandler);
            }

            // Same loop with Delegate.Remove; removing a handler that was never added leaves the
            // delegate as it was, and removing the last one leaves null.
            remove
            {
                //Thread-Safe Code
                ProtectedEventHandler<ConnectFailedReason> initialHandler = _connectFailed;
                ProtectedEventHandler<ConnectFailedReason> currentHandler;
                do
                {
                    currentHandler = initialHandler;
                    ProtectedEventHandler<ConnectFailedReason> newHandler =
                        (ProtectedEventHandler<ConnectFailedReason>) Delegate.Remove(currentHandler, value);
                    initialHandler =
                        Interlocked.CompareExchange(ref _connectFailed, newHandler, currentHandler);
                } while (initialHandler != currentHandler);
            }
        }


        public override Oyster.GNSS.RTC.SendData.IRealtimeSettings RealtimeSettings
        {
            get { return base.RealtimeSettings; }
            // Null is rejected, and a value equal to the current one returns early so the receiver
            // is not reconfigured. A new value is pushed to an open receiver, or only stored while
            // disconnected so that DoConnection sends it on the next connect.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("RealtimeSettings cannot be null");
                }

                if (Equals(value, _realtimeSettings))
                {
                    return;
                }
                _realtimeSettings = value;

                if (_receiver != null && !Disposed)
                {
                    _receiver.Configure(_realtimeSettings);
                }
            }
        }

        /// <summary>
        /// Set by Dispose before resources are released, so the RealtimeSettings setter stops
        /// configuring the receiver from then on.
        /// </summary>
        public bool Disposed { get; private set; }

        /// <summary>
        /// Serialises teardown in OnDisconnected and OnConnectFailed, which may run on caller
        /// threads, the work queue, or the thread started by OnReceiverClosed.
        /// </summary>
        private object _disconnectLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="GNSSEngine"/> class.
        /// </summary>
        public GNSSEngine()
        {
            Disposed = false;
        }

        /// <summary>
        /// Connects to the specified GNSS receiver.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void Connect(IConnection connection)
        {
            if (_connection != null)
            {
                throw new ArgumentException("GNSSEngine is already connected");
            }

            if (connection == null)
            {
                throw new ArgumentNullException("The 'connection' parameter is null");
            }

            // Clears status left by any earlier session and resets the close cause to
            // TimeoutOccurred before the new connection is stored.
            ResetData();

            _connection = connection;

            var dcolRecogniser = new DCOLRecogniser();

            // A fresh detector for each connect, with its handlers attached before Start so that
            // events raised as soon as probing begins reach the engine.
            _deviceDetector = new DeviceDetector();
            _deviceDetector.InstallRecogniser(dcolRecogniser);

            _deviceDetector.TimeoutOccurred += OnReceiverTimeoutOccurred;
            _deviceDetector.BasicDataReceived += OnBasicDataReceived;
            _deviceDetector.DetectionCompleted += OnDeviceDetectionCompleted;

            _deviceDetector.Start(_connection);
        }

        /// <summary>
        /// Switches the specified receiver NMEA port to use the specified NMEA sentences.
        ///
        /// If you are changing the receiver NMEA port that you are currently using to communicate with
        /// the receiver then the object will automatically disconnect from the receiver, as the change to
        /// this receivers NMEA port may have changed the receiver's communication configuration.
        /// </summary>
        /// <param name="settings">The NMEA settings.</param>
        public void ConfigureNMEASettings(INMEASettings settings)
        {
            // Returns silently when no receiver is open; nothing is queued for later.
            if (!IsConnected || _receiver == null)
            {
                return;
            }

            bool nmeaSettingContainsConnectedPost = false;
            var sendDataArray = new List<INMEASettings>();

            // Each of the four Bluetooth ports is compared with the requested port. A match sets
            // the flag; every other port's default settings go into sendDataArray. For example, a
            // request for the SPP1 port (index 1, port 18) sets the flag and leaves the GNSS, SPP2
            // and SPP3 settings in the list.
            NMEASettings nmeaSettings =
                new NMEASettings(new Receiver0183Provider(0, (int) DCOLReceiverPorts.BluetoothGNSS));
            if (Equals(settings.Port, nmeaSettings.Port))
            {
                nmeaSettingContainsConnectedPost = true;
            }
            else
            {
                sendDataArray.Add(nmeaSettings);
            }

            nmeaSettings = new NMEASettings(new Receiver0183Provider(1, (int) DCOLReceiverPorts.BluetoothSPP1));
            if (Equals(settings.Port, nmeaSettings.Port))
            {
                nmeaSettingContainsConnectedPost = true;
            }
            else
            {
                sendDataArray.Add(nmeaSettings);
            }

            nmeaSettings = new NMEASettings(new Receiver0183Provider(2, (int) DCOLReceiverPorts.BluetoothSPP2));
            if (Equals(settings.Port, nmeaSettings.Port))
            {
                nmeaSettingContainsConnectedPost = true;
            }
            else
            {
                sendDataArray.Add(nmeaSettings);
            }

            nmeaSettings = new NMEASettings(new Receiver0183Provider(3, (int) DCOLReceiverPorts.BluetoothSPP3));
            if (Equals(settings.Port, nmeaSettings.Port))
            {
                nmeaSettingContainsConnectedPost = true;
            }
            else
            {
                sendDataArray.Add(nmeaSettings);
            }

            // Runs only when the requested port is one of the four. Every other port is sent its
            // default settings, except the port the engine is connected over, and the requested
            // settings go last. All calls share one wait handle, which this method does not wait
            // on.
            if (nmeaSettingContainsConnectedPost)
            {
                EventWaitHandle waitHandle = new ManualResetEvent(false);

                foreach (var currentSetting in sendDataArray)
                {
                    if (!Equals(currentSetting.Port, settings.Port)
                        && !Equals(currentSetting.Port, ReceiverCapabilities.ConnectedPort))
                    {
                        _receiver.Configure(waitHandle, currentSetting);
                    }
                }

                _receiver.Configure(waitHandle, settings);
            }

            // Compared with the ConnectedPort reported at initialisation, and checked even when
            // the port matched none of the four.
            if (Equals(settings.Port, ReceiverCapabilities.ConnectedPort))
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Installs the option.
        /// </summary>
        /// <remarks>If not connected installation will be attempted on next successful connect</remarks>
        /// <param name="optionKey">The option key.</param>
        public void InstallOption(string optionKey)
        {
            // While disconnected, the key replaces any earlier pending key. While connected, any
            // pending key is dropped and the new one is sent at once.
            if (!IsConnected)
            {
                _installOption = new InstallOption(optionKey);
                return;
            }

            _installOption = null;
            _receiver.Configure(new InstallOption(optionKey));
        }

        /// <summary>
        /// Disconnects the object from the receiver.
        /// </summary>
        public void Disconnect()
        {
            // Same path as an unexpected disconnect, with the reason Normal, so teardown takes the
            // shared lock.
            OnDisconnected(DisconnectedReason.Normal);
        }

        /// <summary>
        /// Every handler that DoConnection attached is detached before Close, so closing does not
        /// call back into OnReceiverClosed or the status handlers. The null check makes a repeated
        /// call do nothing.
        /// </summary>
        private void CloseReceiver()
        {
            if (_receiver == null)
            {
                return;
            }

            _receiver.RTXSubscriptionStatusReceived -= OnRTXSubscriptionStatusReceived;
            _receiver.ITRFEpochStatusReceived -= OnITRFEpochStatusReceived;
            _receiver.SBASStatusReceived -= OnSBASStatusReceived;
            _receiver.OmniSTARStatusReceived -= OnOmniSTARStatusReceived;
            _receiver.InternetStatusReceived -= OnInternetStatusReceived;
            _receiver.RTCStatusReceived -= OnRTCStatusReceived;
            _receiver.PositionSolutionReceived -= OnPositionSolutionReceived;
            _receiver.TrackingStateReceived -= OnTrackingStateReceived;
            _receiver.WeekTimeReceived -= OnWeekTimeReceived;
            _receiver.HardwareStatusReceived -= OnHardwareStatusReceived;
            _receiver.Initialised -= OnReceiverInitialised;
            _receiver.InitialiseFailed -= ConnectionFailed;
            _receiver.BasicDataReceived -= OnBasicDataReceived;
            _receiver.Closed -= OnReceiverClosed;
            _receiver.TimeoutOccurred -= OnReceiverTimeoutOccurred;

            _receiver.Close();
            _receiver.Dispose();
            _receiver = null;
        }

        /// <summary>
        /// Resets this receiver.
        /// </summary>
        public void Reset()
        {
            // Blocks the caller until the receiver signals the request's wait handle. The recorded
            // cause is what OnReceiverClosed reports when the reset closes the receiver.
            if (!IsConnected)
            {
                return;
            }

            EventWaitHandle waitHandle = new ManualResetEvent(false);

            _receiver.Request(new GNSSRequest(GNSSRequestID.ResetReceiver, waitHandle));
            waitHandle.WaitOne();

            _receiverCloseCause = DisconnectedReason.ReceiverReset;
        }

        /// <summary>
        /// Same blocking request as Reset; the stored ReceiverPowerDown becomes the disconnect
        /// reason that OnReceiverClosed reports.
        /// </summary>
        public void PowerDown()
        {
            if (!IsConnected)
            {
                return;
            }

            EventWaitHandle waitHandle = new ManualResetEvent(false);

            _receiver.Request(new GNSSRequest(GNSSRequestID.PowerDown, waitHandle));
            waitHandle.WaitOne();

            _receiverCloseCause = DisconnectedReason.ReceiverPowerDown;
        }

        public void Dispose()
        {
            // Disposed is set before Dispose(true) releases the detector and receiver, so that a
            // concurrent RealtimeSettings set sees it.
            Disposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called when [disconnected].
        /// </summary>
        /// <param name="reason">reason for disconnecting.</param>
        protected override void OnDisconnected(DisconnectedReason reason)
        {
            // Under the lock the receiver is closed, the base class publishes the reason, and
            // ResetState then drops the detector and the connection so that Connect can be called
            // again.
            lock (_disconnectLock)
            {
                CloseReceiver();

                base.OnDisconnected(reason);
                ResetState();
            }
        }

        /// <summary>
        /// A detected device queues DoConnection with its info on the connection's work queue. Any
        /// other result queues CloseDetector and then ConnectionFailed, in that order.
        /// </summary>
        private void OnDeviceDetectionCompleted(DeviceDetectionResult result, IDeviceInfo deviceInfo)
        {
            switch (result)
            {
                case DeviceDetectionResult.Detected:
                    _connection.WorkQueue.Enqueue(DoConnection, deviceInfo);
                    break;

                default:
                    _connection.WorkQueue.Enqueue(CloseDetector);
                    _connection.WorkQueue.Enqueue(ConnectionFailed);
                    break;
            }
        }

        /// <summary>
        /// Teardown runs on a new thread rather than inside the receiver's Closed callback, because
        /// OnDisconnected closes and disposes that same receiver. The cause is ReceiverReset or
        /// ReceiverPowerDown if one was requested, and otherwise the TimeoutOccurred set by
        /// ResetData.
        /// </summary>
        private void OnReceiverClosed()
        {
            Log.Instance(this).Debug("GNSSEngine closed.");

            var teardownThread = new Thread(() =>
            {
                if (IsConnected)
                {
                    OnDisconnected(_receiverCloseCause);
                }
                else
                {
                    OnConnectFailed(ConnectFailedReason.FailedToConnect);
                }
            });
            teardownThread.Start();
        }

        /// <summary>
        /// Raised by either the detector or the receiver, since both are subscribed, and handled on
        /// the raising thread.
        /// </summary>
        private void OnReceiverTimeoutOccurred()
        {
            Log.Instance(this).Debug("GNSSEngine Timeout occurred.");

            if (IsConnected)
            {
                OnDisconnected(DisconnectedReason.TimeoutOccurred);
            }
            else
            {
                OnConnectFailed(ConnectFailedReason.TimeoutOccurred);
            }
        }

        private void OnReceiverInitialised(IReceiverInfo receiverInfo, IReceiverCapabilities capabilities)
        {
            // IsConnected is set before publishing, so subscribers and later close or timeout
            // events treat the engine as connected.
            IsConnected = true;
            ReceiverInfo = receiverInfo;
            ReceiverCapabilities = capabilities;
            PublishConnected(ReceiverInfo, ReceiverCapabilities);
        }

        /// <summary>
        /// Shared by the detector and the receiver; only DCOL data is passed on, and any other kind
        /// is ignored.
        /// </summary>
        private void OnBasicDataReceived(IBasicReceivedData data)
        {
            var dcolData = data as IDCOLReceivedData;
            if (dcolData != null)
            {
                ProcessDCOLReceivedData(dcolData);
            }
        }

        /// <summary>
        /// Any receiver was already closed by the caller's CloseReceiver; clearing _connection lets
        /// Connect's guard accept a new connection.
        /// </summary>
        private void ResetState()
        {
            CloseDetector();
            _connection = null;
            _deviceDetector = null;
            _receiver = null;
        }

        private void ResetData()
        {
            // Every status property is cleared so that values from a previous receiver are not
            // reported. The close cause returns to TimeoutOccurred, so an unrequested close is
            // reported as a timeout.
            _receiverCloseCause = DisconnectedReason.TimeoutOccurred;
            _installOption = null;

            RTXSubscriptionStatus = null;
            ReceiverInfo = null;
            ReceiverCapabilities = null;
            HardwareStatus = null;
            WeekTime = null;
            TrackingState = null;
            PositionSolution = null;
            RTCStatus = null;
            InternetStatus = null;
            OmniSTARStatus = null;
            SBASStatus = null;
            ITRFEpochStatus = null;
        }

        /// <summary>
        /// Attempts to connect to a GNSS receiver.
        /// </summary>
        /// <param name="detectedProtocol">The detected protocol.</param>
        private void DoConnection(IDeviceInfo detectedProtocol)
        {
            // The detector is closed first so it stops using the connection before the receiver
            // opens it. Only the "DCOL" protocol creates a receiver; any other protocol returns
            // here.
            CloseDetector();

            switch (detectedProtocol.Protocol)
            {
                case "DCOL":
                    _receiver = new DCOLReceiver();
                    break;
                default:
                    return;
            }

            // Handlers are attached before Open so that Initialised, InitialiseFailed and status
            // events raised while opening are caught.
            _receiver.TimeoutOccurred += OnReceiverTimeoutOccurred;
            _receiver.Closed += OnReceiverClosed;
            _receiver.BasicDataReceived += OnBasicDataReceived;

            _receiver.Initialised += OnReceiverInitialised;
            _receiver.InitialiseFailed += ConnectionFailed;

            _receiver.HardwareStatusReceived += OnHardwareStatusReceived;
            _receiver.WeekTimeReceived += OnWeekTimeReceived;
            _receiver.TrackingStateReceived += OnTrackingStateReceived;
            _receiver.PositionSolutionReceived += OnPositionSolutionReceived;
            _receiver.RTCStatusReceived += OnRTCStatusReceived;
            _receiver.InternetStatusReceived += OnInternetStatusReceived;
            _receiver.OmniSTARStatusReceived += OnOmniSTARStatusReceived;
            _receiver.SBASStatusReceived += OnSBASStatusReceived;
            _receiver.ITRFEpochStatusReceived += OnITRFEpochStatusReceived;
            _receiver.RTXSubscriptionStatusReceived += OnRTXSubscriptionStatusReceived;

            _receiver.Open(_connection);

            // The pending option key and then the realtime settings are sent after Open, in that
            // order; the option key is cleared so it is sent once.
            if (_installOption != null)
            {
                _receiver.Configure(_installOption);
                _installOption = null;
            }

            if (_realtimeSettings != null)
            {
                _receiver.Configure(_realtimeSettings);
            }
        }

        private void CloseDetector()
        {
            // The null check lets DoConnection, the failure path, OnConnectFailed and ResetState
            // all call this without tracking whether detection already ended.
            if (_deviceDetector == null)
            {
                return;
            }

            _deviceDetector.DetectionCompleted -= OnDeviceDetectionCompleted;
            _deviceDetector.BasicDataReceived -= OnBasicDataReceived;
            _deviceDetector.TimeoutOccurred -= OnReceiverTimeoutOccurred;

            _deviceDetector.Close();
            _deviceDetector.Dispose();
            _deviceDetector = null;
        }

        /// <summary>
        /// Parameterless form that the work queue and the receiver's InitialiseFailed event can
        /// call directly.
        /// </summary>
        private void ConnectionFailed()
        {
            OnConnectFailed(ConnectFailedReason.FailedToConnect);
        }

        private void OnConnectFailed(ConnectFailedReason reason)
        {
            Log.Instance(this).Error("Connection failed.");

            // Takes the same lock as OnDisconnected. ResetState is not called here, so _connection
            // is still held after a failed connect; a detector still probing is closed, so its
            // attempts end with it.
            lock (_disconnectLock)
            {
                CloseReceiver();
                CloseDetector();
            }

            PublishConnectFailed(reason);
        }

        private void ProcessDCOLReceivedData(IDCOLReceivedData data)
        {
            // Only logs the DCOL record type. GSOF, raw data and break-return records are cast to
            // their interfaces or to DCOLBreakRet so their ID or data can be logged. Any ID not
            // listed is not logged.
            switch (data.ID)
            {
                case DCOLReceivedDataID.RTKStat:
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [RTKStat]");
                    break;
                case DCOLReceivedDataID.GSOF:
                    var gsofData = (IGSOFReceivedData) data;
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [GSOF] ID: {0}", gsofData.GSOFID);
                    break;
                case DCOLReceivedDataID.ADStat:
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [ADSTAT]");
                    break;
                case DCOLReceivedDataID.RetOpt:
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [RETOPT]");
                    break;
                case DCOLReceivedDataID.RawData:
                    var rawData = (IRawDataReceivedData) data;
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [RAWDATA] ID: {0}", rawData.RawDataID);
                    break;
                case DCOLReceivedDataID.BreakRet:
                    var breakRet = (DCOLBreakRet) data;
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [BREAKRET] {0}", breakRet.Data);
                    break;
                case DCOLReceivedDataID.OmniSTARStatus:
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [OMNISTAR]");
                    break;
                case DCOLReceivedDataID.OptionKeyOperation:
                    Log.Instance(this).DebugFormat("[DCOLReceivedData] [OPTIONKEYS]");
                    break;
            }
        }

        private void PublishConnectFailed(ConnectFailedReason reason)
        {
            // The field is read once here, so handlers added or removed during publishing do not
            // affect this call.
            ProtectedEventHandlerHelper.Publish(_connectFailed, reason);
        }

        private void Dispose(bool disposing)
        {
            // Only the managed path releases anything: the detector and the receiver are disposed
            // and nulled, without the detach steps of CloseDetector and CloseReceiver.
            if (!disposing)
            {
                return;
            }

            if (_deviceDetector != null)
            {
                _deviceDetector.Dispose();
                _deviceDetector = null;
            }

            if (_receiver != null)
            {
                _receiver.Dispose();
                _receiver = null;
            }
        }

        // Resetable members (should be reset in ResetData() method)
        private DisconnectedReason _receiverCloseCause;
    }
}
