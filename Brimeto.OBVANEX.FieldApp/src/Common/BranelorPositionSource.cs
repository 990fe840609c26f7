using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth;
using Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog;
using Brimeto.BRANELOR.GalneNix.Oyster;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using GalaSoft.MvvmLight.Ioc;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Positions from a BRANELOR receiver over the GNSS library, reached through the device catalogue
    /// (Bluetooth). Connect opens the device's stream on a worker thread and runs a GNSSEngine on it
    /// (a DCOL receiver), an NMEAReceiver (an NMEA one) or a SiRFReceiver (a SiRF one); their position,
    /// tracking, hardware and correction reports become this source's events, raised on the main thread.
    /// </summary>
    public class BranelorPositionSource : PositionSourceBase
    {
        /// <summary>
        /// Guards _attempt, _close and _connection, which the main thread, the opening thread and
        /// the receiver's callbacks all touch.
        /// </summary>
        private readonly object _lock = new object();
        private Action _close;
        private IConnection _connection;
        /// <summary>
        /// Raised by each Connect, Disconnect and stopped receiver; work tagged with an older
        /// number is dropped. Connect makes it 1, Disconnect makes it 2, and a detection of attempt
        /// 1 finishing later finds 1 != 2 and does nothing.
        /// </summary>
        private int _attempt;
        private IRTCStatus _realtimeStatus;
        private int _satellitesUsed;
        private int _satellitesTracked;
        private DOPInfo _dops;
        private bool _receiverSiRF;
        /// <summary>
        /// Replaced as a whole, never changed in place, so a dictionary already handed out stays as
        /// it was.
        /// </summary>
        private IDictionary<RTXType, IRTCStatusRTXSubscription> _rtxSubscriptions = new Dictionary<RTXType, IRTCStatusRTXSubscription>();

        /// <summary>
        /// Registers the device catalogue the receivers are found in.
        /// </summary>
        public static void Initialize()
        {
            // The antenna definitions (antenna.ini, receiverantenna.ini) are installed beside the app.
            AntennaStore.ConfigurationFolder = AppContext.BaseDirectory;
            var metadata = new DeviceMetadata(new AndroidSettingsStore(Application.Context));
            // The catalogue is built on first request, with the metadata shared by every instance.
            SimpleIoc.Default.Register<IDeviceCatalog>(() => new BluetoothManagement(metadata));

            // The receiver (or the device location service) chosen last, as the selector keeps it in the settings, is connected again.
            var settings = SettingsManager.Instance;
            // The device location service is chosen again only when the saved name is the internal
            // receiver's.
            if (settings.PositionSourceType == PositionSourceType.Internal && settings.PositionSourceName == SettingsManager.InternalReceiverName)
            {
                Services.Get<IPositionSourceSelector>().SelectInternalPositionSource();
            }
            else if (settings.PositionSourceType == PositionSourceType.Branelor && settings.PositionSourceDeviceInfo != null)
            {
                try
                {
                    Services.Get<IPositionSourceSelector>().SelectBranelorPositionSource(settings.PositionSourceDeviceInfo);
                }
                catch (AdapterNotAvailableException ex)
                {
                    Log.Instance.Error("BranelorPositionSource: the last receiver is not connected", ex);
                }
            }
        }

        /// <summary>
        /// Raised on the main thread when the receiver reports its correction (real-time) status.
        /// </summary>
        public event EventHandler RealtimeStatusChanged;

        /// <summary>
        /// Raised on the main thread when the receiver reports its RTX subscriptions.
        /// </summary>
        public event EventHandler RtxSubscriptionsChanged;

        public ISupportedDevice Device { get; set; }

        public bool IsDisconnecting
        {
            get { return ConnectionState == ConnectionState.Disconnecting; }
        }

        public override string ReceiverIdentification
        {
            get { return Device == null ? null : Device.Name; }
        }

        public override bool SupportsRealTimeCorrections
        {
            get { return true; }
        }

        public override bool SupportsSatelliteCount
        {
            get { return true; }
        }

        public override bool IsReceiverSiRF
        {
            get { return _receiverSiRF; }
        }

        public override bool SupportsDops
        {
            get { return true; }
        }

        public override bool SupportsBatteryLevel
        {
            get { return true; }
        }

        /// <summary>
        /// The last correction status the receiver reported (age, station), or null.
        /// </summary>
        public IRTCStatus RealtimeStatus
        {
            get { return _realtimeStatus; }
        }

        /// <summary>
        /// The RTX subscriptions the receiver reported, by type; empty until it reports them.
        /// </summary>
        public IDictionary<RTXType, IRTCStatusRTXSubscription> RtxSubscriptions
        {
            get { return _rtxSubscriptions; }
        }

        /// <summary>
        /// Starts connecting to Device; the result arrives as Connected or Failed.
        /// </summary>
        public override void Connect()
        {
            // Read once, so changing Device while this attempt opens does not affect it.
            var device = Device;
            int attempt;
            lock (_lock)
            {
                // Raised even when there is no device, so an earlier attempt's callbacks are
                // dropped.
                attempt = ++_attempt;
            }
            if (device == null)
            {
                OnConnectionStateChanged(ConnectionState.Failed);
                return;
            }

            Log.Instance.InfoFormat("BranelorPositionSource: connecting to {0} ({1})", device.Name, device.Identifier);
            // Antenna settings are built anew for each connection.
            AntennaSettings = AntennaSettingsViewModel.CreateAntennaSettings();
            OnConnectionStateChanged(ConnectionState.Connecting);
            // Opening the stream may block; a background thread does not keep the process alive.
            var thread = new Thread(() => OpenDevice(device, attempt)) { IsBackground = true, Name = "BranelorPositionSource" };
            thread.Start();
        }

        /// <summary>
        /// Stops the receiver and closes its stream; an attempt still opening is dropped.
        /// </summary>
        public override void Disconnect()
        {
            Action close;
            IConnection connection;
            lock (_lock)
            {
                // Raising the attempt drops the callbacks of the connection being stopped,
                // including one still opening.
                _attempt++;
                close = _close;
                connection = _connection;
                _close = null;
                _connection = null;
            }
            // With nothing opened and no attempt under way, only Disconnected is reported.
            if (connection == null && ConnectionState != ConnectionState.Connecting)
            {
                OnConnectionStateChanged(ConnectionState.Disconnected);
                return;
            }

            OnConnectionStateChanged(ConnectionState.Disconnecting);
            // Release runs on the calling thread here.
            Release(close, connection);
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        public override void Dispose()
        {
            Disconnect();
            base.Dispose();
        }

        /// <summary>
        /// Opens the device's stream and finds out which protocol the receiver speaks: DCOL receivers
        /// are run by the GNSSEngine, NMEA ones by the NMEAReceiver, SiRF ones by the SiRFReceiver.
        /// </summary>
        private void OpenDevice(ISupportedDevice device, int attempt)
        {
            Stream stream;
            try
            {
                // Create may block or throw; a failure is reported only while this attempt is
                // still current.
                stream = device.Create();
            }
            catch (Exception ex)
            {
                Log.Instance.Error(string.Format("BranelorPositionSource: cannot open {0}", device.Identifier), ex);
                OnMainThread(attempt, () => OnConnectionStateChanged(ConnectionState.Failed));
                return;
            }

            var connection = new StreamConnection(stream, true);
            lock (_lock)
            {
                // A Disconnect or newer Connect came while the stream opened, and nothing else
                // holds this connection, so it is closed here.
                if (attempt != _attempt)
                {
                    connection.Dispose();
                    return;
                }
                _connection = connection;
            }

            var detector = new DeviceDetector();
            detector.InstallRecogniser(new DCOLRecogniser());
            detector.InstallRecogniser(new NMEARecogniser());
            detector.InstallRecogniser(new SiRFRecogniser());
            // Handled on a thread of its own: the detector is closed there, not in its own callback.
            detector.DetectionCompleted += (result, info) =>
                new Thread(() => OnDetected(detector, device, attempt, result, info)) { IsBackground = true, Name = "BranelorPositionSource" }.Start();
            detector.Start(connection);
        }

        private void OnDetected(DeviceDetector detector, ISupportedDevice device, int attempt, DeviceDetectionResult result, IDeviceInfo info)
        {
            // The detector is closed before a receiver takes over the connection.
            detector.Close();
            detector.Dispose();
            IConnection connection;
            lock (_lock)
            {
                // Null when this attempt was replaced or its connection released.
                connection = attempt == _attempt ? _connection : null;
            }
            if (connection == null)
            {
                return;
            }
            // Without a detected protocol the default branch reports Failed with the detection
            // result.
            string protocol = result == DeviceDetectionResult.Detected && info != null ? info.Protocol : null;
            Log.Instance.InfoFormat("BranelorPositionSource: {0} detection {1} ({2})", device.Name, result, protocol);
            switch (protocol)
            {
                case "DCOL":
                    StartEngine(device, attempt, connection);
                    break;
                case "NMEA":
                    StartReceiver(new NMEAReceiver(), device, attempt, connection);
                    break;
                case "SiRF":
                    StartReceiver(new SiRFReceiver(), device, attempt, connection);
                    break;
                default:
                    OnReceiverStopped(attempt, ConnectionState.Failed, result.ToString());
                    break;
            }
        }

        private void StartEngine(ISupportedDevice device, int attempt, IConnection connection)
        {
            var engine = new GNSSEngine();
            // Failures and disconnects go to OnReceiverStopped directly; it checks the attempt and
            // posts to the main thread itself.
            engine.Connected += (info, capabilities) => OnMainThread(attempt, () => OnReceiverConnected(device, info));
            engine.ConnectFailed += reason => OnReceiverStopped(attempt, ConnectionState.Failed, reason.ToString());
            engine.Disconnected += reason => OnReceiverStopped(attempt, ConnectionState.Disconnected, reason.ToString());
            engine.PositionSolutionReceived += solution => OnMainThread(attempt, () => OnPositionSolution(solution));
            engine.TrackingStateReceived += state => OnMainThread(attempt, () => OnTrackingState(state));
            engine.HardwareStatusReceived += status => OnMainThread(attempt, () => OnHardwareStatus(status));
            engine.RTCStatusReceived += status => OnMainThread(attempt, () => OnRealtimeStatus(status));
            engine.RTXSubscriptionStatusReceived += subscriptions => OnMainThread(attempt, () => OnRtxSubscriptions(subscriptions));

            // The correction source chosen in the settings is sent once the receiver is opened.
            RTCSourceType realtimeSource;
            // A setting that is not a name of RTCSourceType leaves the engine's own correction
            // settings; Enum.TryParse here is case-sensitive.
            if (Enum.TryParse(SettingsManager.Instance.RealtimeSource, out realtimeSource))
            {
                var realtimeSettings = new RealtimeSettings(new RTCSettings { Source = realtimeSource });
                if (realtimeSource == RTCSourceType.SBAS)
                {
                    realtimeSettings.SBASSettings = new RTCSettingsSBAS();
                }
                engine.RealtimeSettings = realtimeSettings;
            }

            // The way to stop is kept before Connect so a Disconnect during connecting can stop
            // the engine; when the attempt was replaced, Connect is not called.
            if (SetClose(attempt, () =>
            {
                engine.Disconnect();
                engine.Dispose();
            }))
            {
                engine.Connect(connection);
            }
        }

        /// <summary>
        /// An NMEA receiver needs no boot: it is connected once its sentences are recognised. A SiRF
        /// receiver is connected once booted, and switched to NMEA (GGA, GSA, GSV, RMC and ZDA each second).
        /// </summary>
        private void StartReceiver(GNSSReceiverBase receiver, ISupportedDevice device, int attempt, IConnection connection)
        {
            // Runs on the main thread, so the switch is sent before Connected is reported.
            receiver.Initialised += (info, capabilities) => OnMainThread(attempt, () =>
            {
                if (receiver is SiRFReceiver)
                {
                    connection.SendData(new SiRFSwitchToNMEA(4800, 1, 0, 1, 1, 1, 0, 0, 1).ConstructFrame().Store());
                }
                OnReceiverConnected(device, info);
            });
            receiver.InitialiseFailed += () => OnReceiverStopped(attempt, ConnectionState.Failed, "boot failed");
            receiver.PositionSolutionReceived += solution => OnMainThread(attempt, () => OnPositionSolution(solution));
            receiver.TrackingStateReceived += state => OnMainThread(attempt, () => OnTrackingState(state));
            receiver.Closed += () => OnReceiverStopped(attempt, ConnectionState.Disconnected, "closed");
            receiver.TimeoutOccurred += () => OnReceiverStopped(attempt, ConnectionState.Disconnected, "timeout");
            if (SetClose(attempt, receiver.Close))
            {
                receiver.Open(connection);
            }
        }

        /// <summary>
        /// Keeps how to stop the receiver, unless a newer Connect or a Disconnect has taken over.
        /// </summary>
        private bool SetClose(int attempt, Action close)
        {
            lock (_lock)
            {
                if (attempt != _attempt)
                {
                    return false;
                }
                _close = close;
                return true;
            }
        }

        private void OnReceiverConnected(ISupportedDevice device, IReceiverInfo info)
        {
            if (info != null && !string.IsNullOrEmpty(info.DeviceID))
            {
                // The receiver's own ID replaces the model when it gives one.
                device.Model = info.DeviceID;
            }
            _receiverSiRF = info != null && info.Protocol == "SiRF";
            Log.Instance.InfoFormat("BranelorPositionSource: connected to {0}", device.Name);
            OnConnectionStateChanged(ConnectionState.Connected);
        }

        /// <summary>
        /// The receiver failed to connect or was lost: it is stopped, its stream closed and the state
        /// reported, unless a newer Connect or a Disconnect has taken over.
        /// </summary>
        private void OnReceiverStopped(int attempt, ConnectionState state, string reason)
        {
            Action close;
            IConnection connection;
            lock (_lock)
            {
                if (attempt != _attempt)
                {
                    return;
                }
                // Raising the attempt drops this receiver's later events and leaves Disconnect
                // nothing to release.
                _attempt++;
                close = _close;
                connection = _connection;
                _close = null;
                _connection = null;
            }
            Log.Instance.InfoFormat("BranelorPositionSource: {0} ({1})", state, reason);
            // Stopped on a thread of its own: this may run in the receiver's own callback.
            new Thread(() => Release(close, connection)) { IsBackground = true, Name = "BranelorPositionSource" }.Start();
            // Tagged with the raised attempt, so the state is still reported unless another
            // Connect or Disconnect comes first.
            OnMainThread(_attempt, () => OnConnectionStateChanged(state));
        }

        private static void Release(Action close, IConnection connection)
        {
            try
            {
                // A failure in close is logged and the connection is disposed regardless.
                if (close != null)
                {
                    close();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Error("BranelorPositionSource: disconnect", ex);
            }
            if (connection != null)
            {
                connection.Dispose();
            }
        }

        /// <summary>
        /// Runs the action on the main thread while the attempt it belongs to is still current.
        /// </summary>
        private void OnMainThread(int attempt, Action action)
        {
            Services.Get<IMainThreadInvoker>().BeginInvokeOnMainThread(() =>
            {
                // Checked when the action runs, so a Disconnect between posting and running drops
                // it.
                if (attempt == _attempt)
                {
                    action();
                }
            });
        }

        private void OnPositionSolution(IPositionSolution solution)
        {
            // A solution without a position means positions stopped, and no position is raised.
            if (solution.Position == null)
            {
                OnReceivingPositionsChanged(false);
                return;
            }

            var position = new GnssPosition(solution.Position.Latitude,
                                            solution.Position.Longitude,
                                            solution.Position.Altitude);
            position.ProviderType = ProviderType.GNSS;
            if (solution.CEA != null)
            {
                position.HorizontalAccuracy = solution.CEA.Horizontal;
                position.VerticalAccuracy = solution.CEA.Vertical;
            }
            else
            {
                // No accuracy reported (an NMEA receiver without GST): unknown.
                position.HorizontalAccuracy = position.VerticalAccuracy = double.NaN;
            }
            if (solution.DOPInfo != null)
            {
                position.HDOP = (float)solution.DOPInfo.HDOP;
                position.PDOP = (float)solution.DOPInfo.PDOP;
            }
            if (solution.Augmentation != null)
            {
                position.CorrectionStatus = ToCorrectionStatus(solution.Augmentation);
                position.CorrectionEngine = ToCorrectionEngine(solution.Augmentation.Engine);
            }

            var antennaSettings = AntennaSettings;
            if (antennaSettings != null)
            {
                position.AntennaHeight = antennaSettings.GetActualAntennaHeight();
                // An altitude of 100.0 with an antenna height of 2.0 gives 98.0.
                position.AntennaAdjustedAltitude = position.Altitude - position.AntennaHeight;
            }

            // An empty or missing satellite list keeps the previous count.
            if (solution.Satellites != null && solution.Satellites.Length > 0)
            {
                _satellitesUsed = solution.Satellites.Length;
            }
            // DOPs are kept from the last solution that had them.
            _dops = solution.DOPInfo ?? _dops;
            PublishSolutionState();

            OnReceivingPositionsChanged(true);
            OnNewPosition(position);
        }

        private void OnTrackingState(ITrackingState trackingState)
        {
            _satellitesTracked = trackingState.Count;
            PublishSolutionState();
        }

        /// <summary>
        /// The satellites the solution used, or those tracked until the receiver says which it used.
        /// </summary>
        private void PublishSolutionState()
        {
            var state = new SolutionState();
            // With 0 used and 9 tracked the count is 9.
            state.SatelliteCount = _satellitesUsed > 0 ? _satellitesUsed : _satellitesTracked;
            if (_dops != null)
            {
                state.HDOP = _dops.HDOP;
                state.PDOP = _dops.PDOP;
            }
            OnSolutionStateChanged(state);
        }

        private void OnHardwareStatus(IHardwareStatus status)
        {
            var state = new HardwareState();
            state.AntennaConnected = status.AntennaConnected;
            state.ExternalAntenna = status.ExternalAntenna;
            // A NaN charge means the receiver reports no battery level.
            state.SupportsPowerLevel = !double.IsNaN(status.PowerPercent);
            // The GNSS library reports the charge as a fraction (1.0 = full).
            state.PowerPercent = status.PowerPercent * 100.0;
            if (AntennaSettings != null)
            {
                // The second argument is true for an internal antenna.
                AntennaSettings.ActualAntennaStatusChanged(status.AntennaConnected, !status.ExternalAntenna);
            }
            OnHardwareStateChanged(state);
        }

        private void OnRealtimeStatus(IRTCStatus status)
        {
            _realtimeStatus = status;
            if (RealtimeStatusChanged != null)
            {
                RealtimeStatusChanged(this, EventArgs.Empty);
            }
        }

        private void OnRtxSubscriptions(ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> subscriptions)
        {
            // The receiver reports only the subscriptions that changed.
            var all = new Dictionary<RTXType, IRTCStatusRTXSubscription>(_rtxSubscriptions);
            foreach (var entry in subscriptions)
            {
                all[entry.Key] = entry.Value;
            }
            _rtxSubscriptions = all;
            if (RtxSubscriptionsChanged != null)
            {
                RtxSubscriptionsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cleared so the next connection starts without the last receiver's values.
        /// </summary>
        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            _realtimeStatus = null;
            _satellitesUsed = 0;
            _satellitesTracked = 0;
            _dops = null;
            _receiverSiRF = false;
            _rtxSubscriptions = new Dictionary<RTXType, IRTCStatusRTXSubscription>();
        }

        private static CorrectionStatus ToCorrectionStatus(Augmentation augmentation)
        {
            if (augmentation.Solution == Augmentation.SolutionType.Uncorrected)
            {
                return new CorrectionStatus(CorrectionStatus.Time.Uncorrected);
            }

            // L2 is a flag; a frequency of L1 | L2 gives the L1L2 types.
            bool l2 = (augmentation.Frequency & Augmentation.FrequencyType.L2) == Augmentation.FrequencyType.L2;
            CorrectionStatus.Type type;
            switch (augmentation.Solution)
            {
                case Augmentation.SolutionType.CodeCorrected:
                    type = l2 ? CorrectionStatus.Type.L1L2Code : CorrectionStatus.Type.L1Code;
                    break;
                case Augmentation.SolutionType.CarrierFloat:
                    type = l2 ? CorrectionStatus.Type.L1L2CarrierFloat : CorrectionStatus.Type.L1CarrierFloat;
                    break;
                case Augmentation.SolutionType.CarrierFixed:
                    type = l2 ? CorrectionStatus.Type.L1L2CarrierFixed : CorrectionStatus.Type.L1CarrierFixed;
                    break;
                default:
                    type = CorrectionStatus.Type.Unknown;
                    break;
            }

            CorrectionStatus.Source source;
            switch (augmentation.Source)
            {
                case Augmentation.SourceType.Internet:
                    // Internet corrections count as a local-area source, SBAS and OmniSTAR as
                    // wide-area.
                    source = CorrectionStatus.Source.LocalAreaNetwork;
                    break;
                case Augmentation.SourceType.SBAS:
                case Augmentation.SourceType.OmniSTAR:
                    source = CorrectionStatus.Source.WideAreaNetwork;
                    break;
                default:
                    source = CorrectionStatus.Source.Unknown;
                    break;
            }

            var occupation = augmentation.Occupation == Augmentation.OccupationType.Static ? CorrectionStatus.Occupation.Static
                : augmentation.Occupation == Augmentation.OccupationType.Kinematic ? CorrectionStatus.Occupation.Kinematic
                : CorrectionStatus.Occupation.Unknown;
            return new CorrectionStatus(CorrectionStatus.Time.RealTime, type, source, occupation);
        }

        private static CorrectionEngine ToCorrectionEngine(Augmentation.EngineType engine)
        {
            switch (engine)
            {
                case Augmentation.EngineType.RTK:
                // Wide-area RTK is reported as RTK.
                case Augmentation.EngineType.WARTK:
                    return CorrectionEngine.RTK;
                case Augmentation.EngineType.SBAS:
                    return CorrectionEngine.SBAS;
                case Augmentation.EngineType.OmniSTAR:
                    return CorrectionEngine.OmniSTAR;
                case Augmentation.EngineType.RTX:
                    // The engine type alone does not tell which RTX service is in use.
                    return CorrectionEngine.RTX_Unknown;
                default:
                    return CorrectionEngine.Unknown;
            }
        }
    }
}
