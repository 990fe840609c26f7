/*
 * Turns GNSS-layer actions into DCOL command transactions sent over the connection: a boot and
 * login sequence, status polling on two timers, and settings converted into receiver commands. The
 * boot methods depend on state stored by earlier calls. OnBootPhase1 stores the port and firmware
 * version, and OnBootPhase2 stores the option pages that OnBootPhase3, OnBootComplete and
 * ConfigureSystems read. Settings that arrive before OnBootComplete are held in a deferred queue
 * and replayed through the work queue once boot ends, with default realtime settings supplied if
 * none came. The realtime source can be none, Internet, SBAS or OmniSTAR. Correction bytes from
 * the Internet engine are forwarded to the receiver, split into 250-byte general messages on newer
 * firmware.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// Creates and sends DCOL messages in response to actions from the GNSS layer.
    /// </summary>
    public class DCOLOutputBuilder : GNSSOutputBuilderBase, IDisposable
    {    
        /// <summary>
        /// Epoch interval used in every SetIdle command, both at boot and from SetAgeLimit.
        /// </summary>
        private const ushort _setIdleEpochInterval = 1;                     // Seconds

        private const ushort _commOutEpochRate = 10;                        // Epochs

        /// <summary>
        /// Defaults shared by the boot SetIdle command in OnBootPhase1 and by SetAgeLimit, so that
        /// changing the age limit re-sends the same elevation, calculation-flag and PDOP values; at
        /// boot the 120 s age limit fills all four age fields.
        /// </summary>
        private const byte _defaultElevationMask = 5;                       // Degrees
        private const byte _defaultPDOPMask = 0xff;
        private const byte _defaultCalcFlags = (byte)0x72;
        private const short _defaultAgeLimit = 120;                         // Seconds

        /// <summary>
        /// Periods for System.Threading.Timer; both timers are created with a due time of 0, so
        /// each fires once immediately and then at this interval.
        /// </summary>
        private const int GNSSDataTimerInterval = 5000;                     // Milliseconds
        private const int RTDataTimerInterval = 1000;                       // Milliseconds
        /// <summary>
        /// Compared against the Stopwatch in RequestRTData, so the option page 2 request goes out
        /// at most once per 15 s while the 1 s realtime timer runs.
        /// </summary>
        private const long RTXSubscriptionTimerInterval = 15000;            // Milliseconds

        /// <summary>
        /// One instance carries login state across calls: OnLoginPhase1 gives it the receiver type
        /// and then reads MungedVendorID, and OnLoginPhase2 gives it the challenge and then reads
        /// Digest.
        /// </summary>
        private DCOLAuthenticator _authenticator = new DCOLAuthenticator(0, DCOLAuthenticator.GeoFenceType.OperateAnywhere);

        /// <summary>
        /// The same port in two numberings, stored by OnBootPhase1: APP_FILE entries use the
        /// zero-based value and COMM_OUT uses the one-based value.
        /// </summary>
        private byte _zeroBasedPortID;
        private byte _oneBasedPortID;
        /// <summary>
        /// Set by OnBootPhase2; OnBootPhase3 and ConfigureSystems index pages 0 and 1 directly, so
        /// a dictionary without them throws KeyNotFoundException.
        /// </summary>
        private Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage> _receivedOptionsPages;
        private IReceiverInfo _receiverInfo;
        private IReceiverCapabilities _receiverCapabilities;
        private IVersionInfo _firmwareVersion;
        /// <summary>
        /// Created in OnBootComplete and replaced on each later boot. It stays null before the
        /// first boot completes, so Internet configuration, internet state and position forwarding
        /// do nothing until then.
        /// </summary>
        private RTCInternetEngine _internetEngine;
        /// <summary>
        /// Exists only while the realtime timer runs; RequestRTData skips the page 2 request
        /// whenever it is null.
        /// </summary>
        private Stopwatch _rtxSubscriptionTimer;
        private long _nextRtxSubscriptionTime;

        /// <summary>
        /// Both are manual-reset events. BootCompleteEvent starts closed and gates OnConfigure and
        /// OnRequest. DeferQueueAccess starts open and is closed while DeferQueue is being changed
        /// or drained.
        /// </summary>
        private EventWaitHandle BootCompleteEvent { get; set; }
        private EventWaitHandle DeferQueueAccess { get; set; }
        private Queue<IGNSSSendData> DeferQueue { get; set; }
        /// <summary>
        /// Latest realtime settings, either applied by ConfigureRealtimeSettings or captured while
        /// deferring; if it is still null at boot completion, defaults are queued.
        /// </summary>
        private IRealtimeSettings RealtimeSettings { get; set; }
        private Timer GNSSDataTimer { get; set; }
        private Timer RTDataTimer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLOutputBuilder"/> class.
        /// </summary>
        /// <param name="connection">The connection where the handler will send data.</param>
        public DCOLOutputBuilder(IConnection connection)
            : base(connection)
        {
            this.BootCompleteEvent = new ManualResetEvent(false);
            this.DeferQueueAccess = new ManualResetEvent(true);
            this.DeferQueue = new Queue<IGNSSSendData>();
            this.RealtimeSettings = null;
        }
        /// <summary>
        /// Raised with each status the Internet engine reports, through
        /// OnInternetEngineStatusReceived.
        /// </summary>
        public event ProtectedEventHandler<IRTCStatusInternet> InternetStatusReceived;

        #region Boot Sequence

        /// <summary>
        /// Prepares the boot loader and stops communications for the current port.
        /// </summary>
        public void OnBootStart()
        {
            // Closing the event before the break request makes OnConfigure defer settings, and
            // OnRequest drop requests, while the receiver reboots.
            this.BootCompleteEvent.Reset();
            this.SendData(new DCOLBreakReq());
        }

        /// <summary>
        /// Issues commands to the receiver to determine the current setup state and prepare for logging in.
        /// </summary>
        /// <param name="portID">The current port ID.</param>
        /// <param name="firmwareVersion">Firmware version information..</param>
        public void OnBootPhase1(int portID, IVersionInfo firmwareVersion)
        {
            // Example: portID 2 gives 2 and 3; portID 255 gives 255 and 0, because the byte cast
            // wraps.
            this._zeroBasedPortID = (byte)portID;
            this._oneBasedPortID = (byte)(portID + 1);

            // Kept for the version checks in OnBootPhase2, RequestGNSSData and
            // OnInternetEngineDataBufferReceived, so those must not run before this phase.
            this._firmwareVersion = firmwareVersion;

            // All commands of this phase go out together as one transaction in a single SendData
            // call.
            DCOLTransaction transaction = new DCOLTransaction();

            // Applies the working defaults with the 120 s age limit in all four age fields;
            // SetAgeLimit later re-sends the same command with only the age limit changed.
            transaction.Enqueue(new DCOLSetIdle(_setIdleEpochInterval,
                                                        _defaultElevationMask,
                                                        0,
                                                        _defaultCalcFlags,
                                                        _defaultPDOPMask,
                                                        0,
                                                        0,
                                                        0.0,
                                                        _defaultAgeLimit,
                                                        _defaultAgeLimit,
                                                        _defaultAgeLimit,
                                                        _defaultAgeLimit));

            transaction.Enqueue(new DCOLAppFile(this._zeroBasedPortID, 0xff, 0x00, 0x00));
            // Option pages 0 to 2 are requested here; OnBootPhase2 expects page 1 in its
            // dictionary, and ConfigureSystems needs page 0 as well.
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page0));
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page1));
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page2));
            SendData(transaction);
        }

        /// <summary>
        /// Does a preliminary check to determine if we need to authenticate before proceeding.
        /// </summary>
        public void OnLoginRequiredCheck()
        {
            // The no-argument form, unlike the two login phases, carries no request type or data.
            SendData(new DCOLGetChallengeResponse());
        }

        /// <summary>
        /// Requests the challenge and other information needed for authentication.
        /// </summary>
        public void OnLoginPhase1(ushort receiverType)
        {
            // The receiver type is handed to the authenticator before MungedVendorID is read for
            // the request.
            this._authenticator.OnReceiverType(receiverType);

            SendData(new DCOLGetChallengeResponse(
                       (byte)DCOLGetChallengeResponse.RequestType.GetChallenge,
                       this._authenticator.MungedVendorID));
        }

        /// <summary>
        /// Uses the challenge data to generate a challenge for the receiver.
        /// </summary>
        /// <param name="challengeData">Challenge data from the receiver.</param>
        public void OnLoginPhase2(byte[] challengeData)
        {
            // Follows the same order as OnLoginPhase1: update the authenticator first, then send a
            // value read from it.
            this._authenticator.OnChallenge(challengeData);

            SendData(new DCOLGetChallengeResponse(
                     (byte)DCOLGetChallengeResponse.RequestType.SendResponse,
                     this._authenticator.Digest));
        }

        /// <summary>
        /// Begins the second phase of the boot sequence, which involves checking for the correct
        /// API and receiver configuration for the DCOL connection.
        /// </summary>
        public void OnBootPhase2(Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage> receivedOptionsPages)
        {
            // ADStat is requested in the same transaction as the port setup, ahead of it.
            DCOLTransaction transaction = new DCOLTransaction();
            transaction.Enqueue(new DCOLGetADStat());

            // Stored because OnBootPhase3, OnBootComplete and later ConfigureSystems calls read
            // these pages.
            this._receivedOptionsPages = receivedOptionsPages;

            // A single APP_FILE command for this port that grows through Add; every entry uses the
            // zero-based port.
            DCOLAppFile ports = new DCOLAppFile(this._zeroBasedPortID, 0x0a, 0x10, 0x03);

            // We need version 4.81 to correctly process g2 messages on ports
            // 4 and 5
            if (!this._firmwareVersion.AtLeast(4, 81))
            {
                // Firmware that fails the 4.81 check gets entry 0x22 and newer firmware gets 0x30;
                // entry 0x26 is added in both cases.
                ports.Add(this._zeroBasedPortID, 0x0a, 0x22, 0x05);
            }
            else
            {
                ports.Add(this._zeroBasedPortID, 0x0a, 0x30, 0x05);
            }
            ports.Add(this._zeroBasedPortID, 0x0a, 0x26, 0x03);
            
            // Check if the port is already configured for Trimcomm
            if ((((DCOLRetOpt.OptionPage1)this._receivedOptionsPages[DCOLRetOpt.OptionPageID.Page1]).OptionBlockBits[0] & 0x80u) != 0x80u)
            {
                // Runs only when bit 0x80 of the first page-1 option word is clear. OnBootPhase3
                // tests the same bit the other way, so each boot takes exactly one of the two
                // branches.
                ports.Add(this._zeroBasedPortID, 0x0a, 0x01, 0x03);   // COM_CTL
                ports.Add(this._zeroBasedPortID, 0x0a, 0x02, 0x03);   // COM_SETUP
                ports.Add(this._zeroBasedPortID, 0x0a, 0x08, 0x03);   // NMEA_COM_CTL
                ports.Add(this._zeroBasedPortID, 0x0a, 0x09, 0x03);   // EVENT_COM_CTL
                ports.Add(this._zeroBasedPortID, 0x0a, 0x0a, 0x03);   // SERVO_COM_CTL
                ports.Add(this._zeroBasedPortID, 0x0a, 0x0c, 0x03);   // TIME_TAG_COM_CTL
            }
            transaction.Enqueue(ports);

            SendData(transaction);
        }

        /// <summary>
        /// Begins the third phase of the boot sequence.
        /// </summary>
        public void OnBootPhase3()
        {
            // Check if the port is already configured for Trimcomm
            if ((((DCOLRetOpt.OptionPage1)this._receivedOptionsPages[DCOLRetOpt.OptionPageID.Page1]).OptionBlockBits[0] & 0x80u) != 0x80u)
            {
                // Returns when bit 0x80 is clear, which is the case where OnBootPhase2 added the
                // six extra port entries; the COMM_OUT below is sent only when the bit is set.
                return;
            }

            // COMM_OUT is addressed with the one-based port.
            SendData(new DCOLCommOut(
                                this._oneBasedPortID,
                                (byte)DCOLCommOut.Status.On,
                                0x2f,
                                0x0a,
                                0xa,
                                0x51));
        }

        /// <summary>
        /// Signals the end of the boot sequence and configures the device accordingly.
        /// </summary>
        /// <param name="info">Receiver identification information.</param>
        /// <param name="capabilities">Receiver and firmware capabilities.</param>
        public void OnBootComplete(Oyster.GNSS.IReceiverInfo info, Oyster.GNSS.IReceiverCapabilities capabilities)
        {
            // Capabilities are stored before the GNSS timer starts, since RequestGNSSData reads
            // RTXCapable on every tick.
            this._receiverInfo = info;
            this._receiverCapabilities = capabilities;

            DCOLTransaction transaction = new DCOLTransaction();
            // Enables channels for GLONASS, Galileo, BeiDou and QZSS wherever the option pages
            // allow, with QZSS SAIF left off; ConfigureSBAS is the only caller that turns SAIF on.
            this.ConfigureSystems(transaction, true, true, true, true, false);

            SendData(transaction);

            // On a repeated boot the previous engine is unsubscribed and disposed before a new one
            // is made, so no handlers stay attached to the old engine.
            this.ReleaseInternetEngine();

            // The engine is created before the deferred queue is replayed, so deferred Internet or
            // InternetState settings find an engine when ConfigureInternal runs them.
            _internetEngine = new RTCInternetEngine(this.WorkQueue);
            this.SubscribeToInternetEngine();

            // Replays deferred settings onto the work queue while BootCompleteEvent is still
            // closed; OnConfigure calls that overlap with it find DeferQueueAccess closed and
            // retry through the work queue.
            this.ProcessDeferredQueue();
            this.StartGNSSDataTimer();
            // Opened last, so OnConfigure applies settings directly, and OnRequest accepts
            // requests, only after every step above has run.
            this.BootCompleteEvent.Set();
        }

        #endregion

        #region Data request

        /// <summary>
        /// Used to request positional data as well as receiver statistics.
        /// </summary>
        public void RequestGNSSData()
        {
            // Runs from the work queue on each GNSS timer tick; it reads _firmwareVersion and
            // _receiverCapabilities, so OnBootPhase1 and OnBootComplete must already have run.
            DCOLTransaction transaction = new DCOLTransaction();

            transaction.Enqueue(new DCOLGetADStat());

            // Firmware that fails the 4.6 check gets the parameterless GetStat1 request; newer
            // firmware asks for the new packet format.
            if (!this._firmwareVersion.AtLeast(4, 6))
            {
                transaction.Enqueue(new DCOLGetStat1());
            }
            else
            {
                transaction.Enqueue(new DCOLGetStat1((byte)DCOLGetStat1.PacketFormat.New));
            }
            // Check active systems
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page1));

            // RTX-capable receivers also get option page 2 and the RTX coordinate report on every
            // 5 s poll.
            if (this._receiverCapabilities.RTXCapable)
            {
                transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page2));
                transaction.Enqueue(new DCOLGetRTKStat((byte)DCOLGetRTKStat.ReportType.RTXCoordinateData));
            }

            SendData(transaction);
        }

        /// <summary>
        /// Used to request realtime ready data as well as SBAS statistics.
        /// </summary>
        public void RequestRTData()
        {
            // Runs from the work queue on each 1 s realtime tick.
            DCOLTransaction transaction = new DCOLTransaction();

            // Re-subscribe to RTX every 15 seconds
            if (this._receiverCapabilities.RTXCapable && null != this._rtxSubscriptionTimer && this._rtxSubscriptionTimer.ElapsedMilliseconds >= this._nextRtxSubscriptionTime)
            {
                // Trace: StartRTDataTimer sets the next time to 0, so the first tick at about 0 ms
                // requests page 2 and moves the next time to about 15000. Ticks from 1000 to 14000
                // ms skip it, and the tick at about 15000 sends it again. Because the next time is
                // based on the elapsed time, a late tick does not cause catch-up requests.
                this._nextRtxSubscriptionTime = this._rtxSubscriptionTimer.ElapsedMilliseconds + RTXSubscriptionTimerInterval;

                // We don't check active systems here, because we only send this on the same timer interval as
                // when in RTX mode, and when changing modes, we disable the 1 second data timer.
                transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page2));
            }

            // Check if there is OmniSTAR data (OmniSTAR corrections and GPS ready corrections are mutually exclusive).
            transaction.Enqueue(new DCOLGetOmniSTARConfig((byte)DCOLGetOmniSTARConfig.RequestIDType.GetStatus));

            // Check if there is SBAS data
            transaction.Enqueue(new DCOLGetOmniSTARConfig((byte)DCOLGetOmniSTARConfig.RequestIDType.GetCurrentSVID));

            // Both status queries are sent on every tick, whether or not the RTX request was
            // added.
            SendData(transaction);
        }

        /// <summary>
        /// Requests only ADStat, the same status query included in the boot and GNSS polls.
        /// </summary>
        public void RequestITRFEpochStatus()
        {
            DCOLTransaction transaction = new DCOLTransaction();
            transaction.Enqueue(new DCOLGetADStat());
            SendData(transaction);
        }

        #endregion

        #region Timer control

        public void StartGNSSDataTimer()
        {
            // No timer is created when the connection cannot send, so polling never starts on a
            // connection that cannot take data.
            if (this.Connection.CanSendData)
            {
                this.GNSSDataTimer = new Timer(new TimerCallback(this.GNSSDataHandler), null, 0, GNSSDataTimerInterval);
            }
        }

        public void StopGNSSDataTimer()
        {
            // Does nothing when no timer exists, so it can be called more than once, as Dispose
            // does.
            if (null == this.GNSSDataTimer)
            {
                return;
            }

            this.GNSSDataTimer.Dispose();
            this.GNSSDataTimer = null;
        }

        public void StartRTDataTimer()
        {
            if (!this.Connection.CanSendData)
            {
                return;
            }

            this.RTDataTimer = new Timer(new TimerCallback(this.RTDataHandler), null, 0, RTDataTimerInterval);
            // Resetting the next time to 0 and starting a fresh stopwatch makes the first realtime
            // tick send the page 2 request as well.
            this._nextRtxSubscriptionTime = 0;
            this._rtxSubscriptionTimer = new Stopwatch();
            this._rtxSubscriptionTimer.Start();
        }

        public void StopRTDataTimer()
        {
            // Returns early when no realtime timer exists. Otherwise the stopwatch is stopped and
            // cleared, so RequestRTData sees null.
            if (null == this.RTDataTimer)
            {
                return;
            }

            if (null != this._rtxSubscriptionTimer)
            {
                this._rtxSubscriptionTimer.Stop();
                this._rtxSubscriptionTimer = null;
            }

            this.RTDataTimer.Dispose();
            this.RTDataTimer = null;            
        }

        #endregion

        #region Timer handlers

        /// <summary>
        /// Timer callbacks run on thread-pool threads and only post the request onto WorkQueue, so
        /// transactions are built where WorkQueue runs its actions rather than on the timer thread.
        /// </summary>
        private void GNSSDataHandler(object state)
        {
            this.WorkQueue.Enqueue(new Action(this.RequestGNSSData));
        }

        private void RTDataHandler(object state)
        {
            this.WorkQueue.Enqueue(new Action(this.RequestRTData));
        }

        #endregion

        #region Data notification

        public void OnPositionSolutionReceived(IPositionSolution data)
        {
            // Position solutions are dropped until an Internet engine exists.
            if (this._internetEngine != null)
            {
                this._internetEngine.OnPositionSolutionReceived(data);
            }
        }

        #endregion

        #region Deferred settings

        private void ProcessDeferredQueue()
        {
            // Closing access first makes DeferUntilBooted re-post new settings to the work queue
            // instead of touching DeferQueue while it is drained.
            this.DeferQueueAccess.Reset();

            if (null == RealtimeSettings)
            {
                // If no realtime settings arrived before boot, defaults from a new
                // RealtimeSettings are queued ahead of every other deferred item.
                this.WorkQueue.Enqueue(ConfigureInternal, new RealtimeSettings());
            }

            while (this.DeferQueue.Count > 0)
            {
                // Items go straight to ConfigureInternal, so they skip the boot check in
                // OnConfigure.
                this.WorkQueue.Enqueue(this.ConfigureInternal, this.DeferQueue.Dequeue());
            }

            this.DeferQueueAccess.Set();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Stops both timers and releases the Internet engine; finalization is then suppressed
            // for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Configuration

        protected override void OnConfigure(IGNSSSendData settings)
        {
            // The zero timeout makes this a non-blocking check of whether boot has completed.
            if (!this.BootCompleteEvent.WaitOne(0, false))
            {
                this.DeferUntilBooted(settings);
                return;
            }

            this.ConfigureInternal(settings);
        }
        #endregion

        /// <summary>
        /// Converts generic GNSS settings into specific DCOL commands.
        /// </summary>
        /// <remarks>This implementation does not send data over the wire, only through the WorkQueue. Don't send data here!</remarks>
        /// <param name="settings">The settings being updated.</param>
        protected void ConfigureInternal(IGNSSSendData settings)
        {
            // Every handler adds to this one transaction, and it is sent even when empty, for
            // example for InternetState, which only changes the engine, or for an ID with no case.
            DCOLTransaction transaction = new DCOLTransaction();

            // Each case casts settings to the interface for its ID, so an object whose ID does not
            // match its type throws InvalidCastException.
            switch (settings.ID)
            {
                case GNSSSendDataID.NMEASettings:
                    this.ConfigureNMEASettings(transaction, (INMEASettings)settings);
                    break;

                case GNSSSendDataID.RTCSettings:
                    this.ConfigureRealtimeSettings(transaction, (IRealtimeSettings)settings);
                    break;

                case GNSSSendDataID.InternetState:
                    this.ConfigureInternetState((IInternetState)settings);
                    break;

                case GNSSSendDataID.InstallOption:
                    this.ConfigureInstallOption(transaction, (IInstallOption)settings);
                    break;
            }

            SendData(transaction);
        }

        #region Requests
        protected override void OnRequest(IGNSSRequest request)
        {
            // Requests that arrive before boot completes are dropped rather than deferred, and
            // their WaitEvent is left untouched.
            if (!this.BootCompleteEvent.WaitOne(0, false))
            {
                return;
            }

            // The transaction carries the caller's TransactionID; an unlisted RequestID sends it
            // empty.
            DCOLTransaction transaction = new DCOLTransaction(request.TransactionID);

            switch (request.RequestID)
            {
                case GNSSRequestID.ResetReceiver:
                    transaction.Enqueue(new DCOLResetRcvr((byte)DCOLResetRcvr.ResetTypes.ClearFSAndRAM));
                    break;

                case GNSSRequestID.PowerDown:
                    transaction.Enqueue(new DCOLPwrDwn());
                    break;
            }

            if (null != request.WaitEvent)
            {
                // WaitEvent is reset before sending and set after SendData returns, so a waiter is
                // released only once the send call has finished.
                request.WaitEvent.Reset();
            }

            SendData(transaction);

            if (null != request.WaitEvent)
            {
                request.WaitEvent.Set();
            }
        }

        #endregion

        private void DeferUntilBooted(IGNSSSendData settings)
        {
            // If the queue is being drained or changed, the settings are re-posted to OnConfigure
            // on the work queue; by the time they run, boot may have completed and they are
            // applied directly.
            if (!this.DeferQueueAccess.WaitOne(0, false))
            {
                this.WorkQueue.Enqueue(OnConfigure, settings);
                return;
            }

            // Access stays closed while the stored settings and the queue are updated.
            this.DeferQueueAccess.Reset();

            switch (settings.ID)
            {
                // Capturing RTC settings here stops ProcessDeferredQueue from queuing defaults;
                // the as cast gives null when the object is not a RealtimeSettings.
                case GNSSSendDataID.RTCSettings:
                    // Always store the latest RTC settings
                    this.RealtimeSettings = settings as RealtimeSettings;
                    break;
            }

            // Every deferred item, RTC settings included, is queued, so several RTC updates are
            // all replayed in the order they arrived.
            this.DeferQueue.Enqueue(settings);
            this.DeferQueueAccess.Set();
        }

        #region Systems

        /// <summary>
        /// Enables the satellite systems and signals allowed by the installed receiver options.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="enableGLONASS">Whether GLONASS may be enabled.</param>
        /// <param name="enableGalileo">Whether Galileo may be enabled.</param>
        /// <param name="enableBeiDou">Whether BeiDou may be enabled.</param>
        /// <param name="enableQZSS">Whether QZSS may be enabled.</param>
        /// <param name="enableQZSSSAIF">Whether QZSS SAIF may be enabled.</param>
        private void ConfigureSystems(DCOLTransaction transaction, bool enableGLONASS, bool enableGalileo, bool enableBeiDou, bool enableQZSS, bool enableQZSSSAIF)
        {
            // Seven control bytes start at zero and gain bits only from options and flags;
            // control6 is never set, so it is always sent as 0.
            byte control0 = 0;
            byte control1 = 0;
            byte control2 = 0;
            byte control3 = 0;
            byte control4 = 0;
            byte control5 = 0;
            byte control6 = 0;

            // Both pages must be in the dictionary stored by OnBootPhase2, and the casts assume
            // each key holds its matching page type.
            DCOLRetOpt.OptionPage0 page0 = (DCOLRetOpt.OptionPage0)this._receivedOptionsPages[DCOLRetOpt.OptionPageID.Page0];
            DCOLRetOpt.OptionPage1 page1 = (DCOLRetOpt.OptionPage1)this._receivedOptionsPages[DCOLRetOpt.OptionPageID.Page1];

            // Each use flag needs both the option bit and the caller's enable flag; dualFrequency
            // and the two option bits also add signals within each system.
            bool dualFrequency = page0.OperationL1L2 == 2;
            bool hasOptionBit21 = (page1.OptionBlockBits[0] & 0x200000u) == 0x200000u;
            bool hasOptionBit29 = (page1.OptionBlockBits[0] & 0x20000000u) == 0x20000000u;
            bool useGLONASS = (page1.OptionBlockBits[1] & 0x1u) == 0x1u && enableGLONASS;
            bool useGalileo = (page1.OptionBlockBits[1] & 0x800000u) == 0x800000u && enableGalileo;
            bool useBeiDou = (page1.OptionBlockBits[1] & 0x100000u) == 0x100000u && enableBeiDou;
            bool useQZSS = (page1.OptionBlockBits[2] & 0x4u) == 0x4u && enableQZSS;

            if (dualFrequency)
            {
                control0 |= 0x0e;
            }

            if (hasOptionBit21)
            {
                control0 |= 0x10;
                control1 |= 0x30;
            }

            if (hasOptionBit29)
            {
                control0 |= 0x40;
                control1 |= 0x0c;
            }

            // Example with dual frequency, option bit 29 and GLONASS, but no bit 21: control0 =
            // 0x0e | 0x40 | 0x80 = 0xce, control1 = 0x0c | 0x01 | 0x02 = 0x0f, and control5 =
            // 0x40.
            if (useGLONASS)
            {
                control0 |= 0x80;
                control1 |= 0x01;

                if (dualFrequency)
                {
                    control1 |= 0x02;
                }

                if (hasOptionBit29)
                {
                    control5 |= 0x40;
                }
            }

            // Galileo sets 0x11 in control2, plus 0x0e when option bit 29 is set, which gives
            // 0x1f.
            if (useGalileo)
            {
                control2 |= 0x11;

                if (hasOptionBit29)
                {
                    control2 |= 0x0e;
                }
            }

            // BeiDou uses control3 and, with option bit 29, the lowest bit of control4.
            if (useBeiDou)
            {
                control3 |= 0x40;

                if (dualFrequency)
                {
                    control3 |= 0x80;
                }

                if (hasOptionBit29)
                {
                    control4 |= 0x01;
                }
            }

            // QZSS is the only system affected by enableQZSSSAIF. With every QZSS flag set,
            // control4 gains 0x14 | 0x08 | 0x80 = 0x9c and control5 gains 0x03 | 0x1c = 0x1f,
            // alongside any BeiDou or GLONASS bits.
            if (useQZSS)
            {
                control4 |= 0x14;

                if (enableQZSSSAIF)
                {
                    control4 |= 0x08;
                }

                if (dualFrequency)
                {
                    control4 |= 0x80;
                    control5 |= 0x03;
                }

                if (hasOptionBit29)
                {
                    control5 |= 0x1c;
                }
            }

            // One command per call, and DisableSBAS and ConfigureSBAS each call this, so a
            // transaction can carry several. For example, source None with backup None adds two:
            // one from DisableRealtime and one from the backup check.
            transaction.Enqueue(new DCOLChannelControl(control0, control1, control2, control3, control4, control5, control6));
        }

        #endregion

        #region NMEA Settings

        /// <summary>
        /// Configures NMEA settings.
        /// </summary>
        /// <param name="transaction">The transaction.</param>
        /// <param name="settings">The settings.</param>
        private void ConfigureNMEASettings(DCOLTransaction transaction, INMEASettings settings)
        {
            // Set up the APP_FILE for the current port
            transaction.Enqueue(new DCOLAppFile((byte)(settings.Port.ProtocolSpecificType - 1), 0xff, 0x00, 0x00));

            // The APP_FILE for the port, addressed as ProtocolSpecificType - 1, is enqueued even
            // when Items is null and no message is enabled.
            if (null == settings.Items)
            {
                return;
            }

            // Declared outside the loop, so an item whose Type matches no case reuses the previous
            // item's code, or 0 if it is the first item.
            byte nmeaType = 0;
            foreach (NMEASettingsItem item in settings.Items)
            {
                switch (item.Type)
                {
                    case NMEASettingsItem.NMEAType.GSA:
                        nmeaType = 0x23;
                        break;
                    case NMEASettingsItem.NMEAType.GSV:
                        nmeaType = 0x24;
                        break;
                    case NMEASettingsItem.NMEAType.GGA:
                        nmeaType = 0x1a;
                        break;
                    case NMEASettingsItem.NMEAType.VTG:
                        nmeaType = 0x1c;
                        break;
                    case NMEASettingsItem.NMEAType.RMC:
                        nmeaType = 0x26;
                        break;
                    case NMEASettingsItem.NMEAType.ZDA:
                        nmeaType = 0x1d;
                        break;
                    case NMEASettingsItem.NMEAType.GST:
                        nmeaType = 0x2c;
                        break;
                    case NMEASettingsItem.NMEAType.GNS:
                        nmeaType = 0x42;
                        break;
                    case NMEASettingsItem.NMEAType.GGK:
                        nmeaType = 0x30;
                        break;
                    case NMEASettingsItem.NMEAType.GLL:
                        nmeaType = 0x1b;
                        break;
                }

                // COMM_OUT takes ProtocolSpecificType unchanged, the one-based counterpart of the
                // APP_FILE port; an Interval of 2 becomes 20 epochs.
                transaction.Enqueue(new DCOLCommOut(
                        settings.Port.ProtocolSpecificType,
                        (byte)DCOLCommOut.Status.On,
                        nmeaType,
                        (ushort)(item.Interval * 10),                   // Convert seconds to epochs
                        0x00));
            }
        }

        #endregion

        #region Realtime Settings

        private void ConfigureRealtimeSettings(DCOLTransaction transaction, IRealtimeSettings settings)
        {
            // A null settings object turns off every realtime source and returns without storing,
            // leaving RealtimeSettings as it was.
            if (null == settings)
            {
                Log.Instance(this).Debug("[RealtimeSettings] [DCOL] NULL configuration received.");

                // Disable RT capability, no RTC signal from user
                DisableRealtime(transaction);

                return;
            }

            Log.Instance(this).Debug("[RealtimeSettings] [DCOL] configuration received.");
            // The primary source is applied first. SBAS and None switch off the sources they
            // exclude, while Internet and OmniSTAR leave SBAS to the backup switch below.
            switch (settings.RTCSettings.Source)
            {
                case RTCSourceType.None:
                    Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration source type: None.");
                    DisableRealtime(transaction);
                    break;

                // Stops the realtime poll timer and turns the OmniSTAR configuration off before
                // handing InternetSettings to the engine.
                case RTCSourceType.Internet:
                    Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration source type: Internet.");
                    
                    this.DisableOmniSTAR(transaction);
                    this.ConfigureInternet(transaction, settings);
                    break;

                case RTCSourceType.SBAS:
                    Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration source type: SBAS.");
                    
                    // Make sure we're not using anything else
                    this.DisableInternet();
                    this.DisableOmniSTAR(transaction);

                    this.ConfigureSBAS(transaction);
                    break;

                // ConfigureOmniSTAR disables Internet itself and starts or stops the realtime
                // timer depending on the chosen service.
                case RTCSourceType.OmniSTAR:
                    Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration source type: OmniSTAR.");
                    this.ConfigureOmniSTAR(transaction, settings);
                    break;
            }

            // Examples: source SBAS with backup None keeps SBAS on; source Internet with backup
            // SBAS enables SBAS alongside Internet; source None with backup SBAS only logs, and
            // SBAS stays off from DisableRealtime.
            switch (settings.RTCSettings.BackupSource)
            {
                case RTCBackupSourceType.None:
                    Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration backup source type: None.");
                    if (settings.RTCSettings.Source != RTCSourceType.SBAS)
                    {
                        this.DisableSBAS(transaction);
                    }
                    break;

                case RTCBackupSourceType.SBAS:
                    if ((settings.RTCSettings.Source != RTCSourceType.None)
                        && (settings.RTCSettings.Source != RTCSourceType.SBAS))
                    {
                        Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Configuration backup source type: SBAS.");
                        this.ConfigureSBAS(transaction);
                    }
                    else
                    {
                        Log.Instance(this).Debug("[RealtimeSettings] [DCOL] Invalid backup source type set: SBAS, changed to: None.");
                    }
                    break;
            }

            // The RTK control with ITRF epoch values is enqueued for every non-null settings
            // object, whatever the source, before the settings are stored as current.
            this.ConfigureITRFEpoch(transaction, settings);

            this.RealtimeSettings = settings;
        }

        private void ConfigureInternet(DCOLTransaction transaction, IRealtimeSettings settings)
        {
            // Nothing happens before OnBootComplete creates the engine; a null settings object
            // clears the engine's configuration, the same as DisableInternet.
            if (null == this._internetEngine)
            {
                return;
            }

            if (null == settings)
            {
                this._internetEngine.Configure(null);
                return;
            }

            this._internetEngine.Configure(settings.InternetSettings);
        }

        #region Internet Engine Event Handlers

        private void SubscribeToInternetEngine()
        {
            if (null == this._internetEngine)
            {
                return;
            }

            // Handlers are attached once per engine; ReleaseInternetEngine detaches them before
            // disposing, so a replaced engine no longer holds this class's handlers.
            this._internetEngine.DataBufferReceived += this.OnInternetEngineDataBufferReceived;
            this._internetEngine.StatusReceived += this.OnInternetEngineStatusReceived;
        }

        private void UnsubscribeFromInternetEngine()
        {
            if (null == this._internetEngine)
            {
                return;
            }
            
            this._internetEngine.StatusReceived -= this.OnInternetEngineStatusReceived;
            this._internetEngine.DataBufferReceived -= this.OnInternetEngineDataBufferReceived;
        }

        #endregion Internet Engine Event Handlers

        private void ConfigureSBAS(DCOLTransaction transaction)
        {
            // Turns SBAS on with use in the position solution, then re-sends channel control with
            // QZSS SAIF allowed; this is the only path that passes true for it.
            transaction.Enqueue(new DCOLSBASControl((byte)DCOLSBASControl.RequestType.SetSBASMode, (byte)DCOLSBASControl.SBASModeType.On, (byte)DCOLSBASControl.SBASFlagsType.UseInPositionSolution));
            ConfigureSystems(transaction, true, true, true, true, true);
        }

        private void ConfigureOmniSTAR(DCOLTransaction transaction, IRealtimeSettings settings)
        {
            // Internet corrections are turned off first, and SBAS is left as the backup switch
            // sets it.
            this.DisableInternet();

            // Convert service to G2/XP/HP/etc.
            byte serviceType = 0;
            // Off and any unlisted service leave serviceType at 0, which is sent in the command
            // and stops the realtime timer below.
            switch(settings.OmniSTARSettings.Service)
            {
                case OmniSTARServiceType.AutoTrack:                 serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.AutoTrack;                break;
                case OmniSTARServiceType.VBS:                       serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.VBSOnly;                      break;
                case OmniSTARServiceType.XP:                        serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.XPOnly;                       break;
                case OmniSTARServiceType.HP:                        serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.HPOnly;                       break;
                case OmniSTARServiceType.HPXP:                      serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.HPXPOnly;                     break;
                case OmniSTARServiceType.G2:                        serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.G2Only;                       break;
                case OmniSTARServiceType.HPG2:                      serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.HPG2Only;                     break;
                case OmniSTARServiceType.RTX:                       serviceType = (byte)DCOLGetOmniSTARConfig.ConfigModeType.RTX;                      break;
                case OmniSTARServiceType.Off:
                default:
                    break;                                          // 0
            }

            // Convert satellite selection to Auto/# format
            byte satelliteType = (byte)DCOLGetOmniSTARConfig.SatelliteIDType.AutoSelect;
            // Custom selects the fixed value 0x64; Auto and any other value keep AutoSelect.
            switch(settings.OmniSTARSettings.Satellite)
            {
                case OmniSTARSatelliteType.Custom:                          satelliteType = 0x64;              break;
                case OmniSTARSatelliteType.Auto:
                default:
                    break;                                                              // PRIMARY_REAUTH_AUTO
            }

            transaction.Enqueue(new DCOLGetOmniSTARConfig((byte)DCOLGetOmniSTARConfig.RequestIDType.SetConfig, 
                                                            serviceType, 
                                                            satelliteType, 
                                                            settings.OmniSTARSettings.FrequencyHz, 
                                                            settings.OmniSTARSettings.DataRate));

            // Any nonzero service starts the 1 s realtime poll, which also resets the page 2
            // request timing; a service of 0 stops the poll.
            if (serviceType > 0)
            {
                this.StartRTDataTimer();
            }
            else
            {
                this.StopRTDataTimer();
            }
        }

        private void ConfigureITRFEpoch(DCOLTransaction transaction, IRealtimeSettings settings)
        {
            // A missing ITRF epoch section is replaced by a default RTCSettingsITRFEpoch, so the
            // RTK control command is always built.
            IRTCSettingsITRFEpoch epochSettings = settings.ITRFEpochSettings;

            if (null == epochSettings)
            {
                epochSettings = new RTCSettingsITRFEpoch();
            }

            transaction.Enqueue(new DCOLRTKCtrl(
                    (byte)DCOLRTKCtrl.StartType.Roving,
                    settings.RTCSettings.AntennaType,
                    0,
                    (byte)epochSettings.FrameFlag,
                    epochSettings.Epoch,
                    (byte)epochSettings.TectonicPlate,
                    (ushort)epochSettings.ApplyFlag));
        }

        private void DisableRealtime(DCOLTransaction transaction)
        {
            // An age limit of 0 goes into all four age fields, then SBAS, the OmniSTAR
            // configuration and Internet are turned off.
            this.SetAgeLimit(transaction, 0);

            this.DisableSBAS(transaction);
            this.DisableOmniSTAR(transaction);
            this.DisableInternet();
        }

        private void SetAgeLimit(DCOLTransaction transaction, short ageLimit)
        {
            // Re-sends the boot SetIdle values, so only the age limit differs from the boot
            // command.
            transaction.Enqueue(new DCOLSetIdle(_setIdleEpochInterval,                      // Unchanged from original
                                                _defaultElevationMask,                      // Unchanged from original
                                                0x00,                                       // Number of satellites to track: Unchanged from original
                                                _defaultCalcFlags,                          // Unchanged from original
                                                _defaultPDOPMask,                           // Unchanged from original
                                                0x00,                                       // Number of measurements to average for DOP calculations: Current mode only
                                                0x00,                                       // Unchanged from original
                                                0.0,                                        // Unchanged from original
                                                ageLimit,
                                                ageLimit,
                                                ageLimit,
                                                ageLimit));
        }

        private void DisableSBAS(DCOLTransaction transaction)
        {
            // Turning SBAS off also re-sends channel control with QZSS SAIF disabled, the same
            // layout as at boot.
            transaction.Enqueue(new DCOLSBASControl((byte)DCOLSBASControl.RequestType.SetSBASMode, (byte)DCOLSBASControl.SBASModeType.Off, (byte)DCOLSBASControl.SBASFlagsType.None));
            ConfigureSystems(transaction, true, true, true, true, false);
        }

        private void DisableOmniSTAR(DCOLTransaction transaction)
        {
            // The 1 s realtime polling ends together with the configuration change.
            this.StopRTDataTimer();
            transaction.Enqueue(new DCOLGetOmniSTARConfig((byte)DCOLGetOmniSTARConfig.RequestIDType.SetConfig, 0x00, 0x64, 0, 0));        // Unchanged from original
        }

        private void DisableInternet()
        {
            // Internet is disabled by clearing the engine's configuration; the engine itself is
            // kept.
            if (null != this._internetEngine)
            {
                this._internetEngine.Configure(null);
            }
        }

        private void ConfigureInternetState(IInternetState internetState)
        {
            if (null != this._internetEngine)
            {
                // Ignored until an engine exists, and this path adds nothing to the transaction.
                this._internetEngine.InternetState = internetState;
            }
        }

        private void ConfigureInstallOption(DCOLTransaction transaction, IInstallOption installOption)
        {
            // Only pages 1 and 2 follow the key in the same transaction; page 0 is not requested
            // again.
            transaction.Enqueue(new DCOLOptionKeyOperation(installOption.OptionKey));

            // Need to query options again now that one has been installed
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page1));
            transaction.Enqueue(new DCOLGetOpt((byte)DCOLRetOpt.OptionPageID.Page2));
        }

        #endregion

        private void OnInternetEngineDataBufferReceived(byte[] data)
        {
            try
            {
                // Firmware that fails the 4.95 check receives the raw bytes directly through
                // Connection, bypassing the base SendData path.
                if (!this._firmwareVersion.AtLeast(4, 95))
                {
                    // The TAG2x does not natively checksum outgoing general-purpose data with DCOL.  Send it manually here.
                    this.Connection.SendData(data);
                    return;
                }
                else
                {
                    // A buffer under 250 bytes fits in one general message, and an empty buffer is
                    // also sent as one message.
                    if (data.Length < 250)
                    {
                        this.SendData(new DCOLGeneralMsg((byte)DCOLGeneralMsg.SubTypes.Common, data));
                    }
                    else
                    {
                        // Splits the buffer into 250-byte chunks with a shorter last chunk: a
                        // 600-byte buffer goes at offsets 0, 250 and 500 with lengths 250, 250 and
                        // 100, and exactly 250 bytes gives one full chunk.
                        int payloadLen = 250;
                        for (int dataIdx = 0; dataIdx < data.Length; dataIdx += 250)
                        {
                            if (dataIdx + 250 > data.Length)
                            {
                                payloadLen = data.Length - dataIdx;
                            }

                            this.SendData(new DCOLGeneralMsg((byte)DCOLGeneralMsg.SubTypes.Common, data, dataIdx, payloadLen));
                        }
                    }
                }

                Log.Instance(this).Debug("Correction buffer sent to receiver.");
            }
            catch (Exception e)
            {
                // Any exception is logged and not rethrown; chunks sent before it are not undone,
                // and the success message is skipped.
                Log.Instance(this).Error(e.Message, e);
            }
        }

        private void OnInternetEngineStatusReceived(IRTCStatusInternet data)
        {
            // Passes engine status on to subscribers of InternetStatusReceived.
            ProtectedEventHandlerHelper.Publish(InternetStatusReceived, data);
        }

        private void Dispose(bool disposing)
        {
            // Only the disposing path does work: it stops the realtime timer, then the GNSS timer,
            // then releases the engine.
            if (!disposing)
            {
                return;
            }

            this.StopRTDataTimer();
            this.StopGNSSDataTimer();
            this.ReleaseInternetEngine();
        }

        private void ReleaseInternetEngine()
        {
            // Unsubscribing returns at once when there is no engine; after disposal the field is
            // cleared, so later Internet calls do nothing until the next boot completes.
            this.UnsubscribeFromInternetEngine();

            if (null != this._internetEngine)
            {
                this._internetEngine.Dispose();
                this._internetEngine = null;
            }
        }
    }
}
