using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// @see IReceiver
    /// </summary>
    public class SiRFReceiver : GNSSReceiverBase
    {
        #region  Constants.
        /// <summary>
        /// The reboot budget is reset on every Open.
        /// </summary>
        private const int MaxReboots = 3;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SiRFReceiver()
        {
            GNSSDataFactoryStateData = new GNSSDataFactoryStateData();

            NMEABasicDataFactory = new NMEABasicReceivedDataFactory();
            SiRFBasicDataFactory = new SiRFBasicReceivedDataFactory();

            NMEAGNSSDataFactory = new NMEAGNSSReceivedDataFactory(GNSSDataFactoryStateData);
            SiRFGNSSDataFactory = new SiRFGNSSReceivedDataFactory(GNSSDataFactoryStateData);
        }
        #endregion

        #region Connections.
        /// <summary>
        /// Opens the GNSSReceiver in a working state.
        /// </summary>
        /// <param name="connection">IConnection</param>
        public override void Open(IConnection connection)
        {
            // Reboot budget restored for each new connection.
            RebootsLeft = MaxReboots;
            
            // Only do this if connection can accept data and send it to the receiver.
            if(connection.CanSendData)
            {
                // The builder is given the connection argument: the Connection property is only set
                // by base.Open further down, and the builder needs the connection now.
                OutputBuilder = new SiRFOutputBuilder(WorkQueue, connection);
            }
            
            // The boot manager must exist before SubscribeToConverters so that it is wired to the
            // SiRF converter.
            BootManager = new SiRFBootManager();

            // Set up the Digester/InputConverter/below connection chain.
            // Add the SiRF data factories to their corresponding converters.
            NMEAInputConverter = new NMEAInputConverter(NMEABasicDataFactory);
            SiRFInputConverter = new SiRFInputConverter(SiRFBasicDataFactory);

            // Handlers are attached before the converters are installed, so the first decoded data
            // already reaches the factories and the boot manager.
            SubscribeToConverters(NMEAInputConverter, SiRFInputConverter);

            // Add the converters to the digester and the sentence handler.
            InstallInputConverter(NMEAInputConverter);
            InstallInputConverter(SiRFInputConverter);

            //setup the chain.
            base.Open(connection);
        }

        /// <summary>
        /// Closes the GNSSReceiver.
        /// <remarks>Must be called.</remarks>
        /// </summary>
        public override void Close()
        {
            CloseInternal();
        }
        #endregion

        #region Device Events
        //called from the work thread.
        /// <summary>
        /// Initialises/Restarts the SirfReceiver.  It is important to note
        /// that this does not occur automatically on Open.
        /// </summary>
        protected override void OnInitialise()
        {
            //clean up a little.
            UnsubscribeFromGNSSDataFactory();
            // Both unsubscribes run first so a repeated initialise does not add a second copy of
            // each handler.
            UnsubscribeFromBootManager();

            if(BootManager != null)
            {
                // Stopped before resubscribing and starting, so a boot already under way is
                // restarted from the beginning.
                BootManager.Stop();
                SubscribeToBootManager();
                BootManager.Start();
            }

            // The boot manager may not be set here, for example after Close has disposed it; then
            // no boot runs and no boot events are raised.
            base.OnInitialise();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// IDisposable cleanup.
        /// </summary>
        /// <param name="disposing">Bool</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Dispose and Close share the same teardown; it suspends the connection rather
                // than closing it.
                CloseInternal();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        private void SubscribeToConverters(NMEAInputConverter converterNMEA, SiRFInputConverter converterSiRF)
        {
            converterNMEA.NMEADataReceived += NMEAGNSSDataFactory.OnDataReceived;
            converterSiRF.SiRFDataReceived += SiRFGNSSDataFactory.OnDataReceived;

            if(BootManager != null)
            {
                converterSiRF.SiRFDataReceived += BootManager.OnDataReceived;
            }
        }

        private void UnsubscribeFromConverters(NMEAInputConverter converterNMEA, SiRFInputConverter converterSiRF)
        {
            // Returns early when Open never ran and the converters were never created.
            if(converterNMEA == null || converterSiRF == null) return;

            if(BootManager != null)
            {
                converterSiRF.SiRFDataReceived -= BootManager.OnDataReceived;
            }

            converterSiRF.SiRFDataReceived -= SiRFGNSSDataFactory.OnDataReceived;
            converterNMEA.NMEADataReceived -= NMEAGNSSDataFactory.OnDataReceived;
        }

        private void SubscribeToBootManager()
        {
            if(BootManager == null) return;

            BootManager.BootComplete += OnBootComplete;
            BootManager.BootFailed += OnBootFailed;

            // Without an output builder the boot events still report success or failure, but
            // nothing is sent to the receiver.
            if(OutputBuilder == null) return;

            BootManager.BootStart += OutputBuilder.OnBootStart;
            BootManager.BootPhase1 += OutputBuilder.OnBootPhase1;
            BootManager.BootPhase2 += OutputBuilder.OnBootPhase2;
            BootManager.BootComplete += OutputBuilder.OnBootComplete;

            ConfigureData += OutputBuilder.Configure;
            RequestData += OutputBuilder.Request;
        }

        private void UnsubscribeFromBootManager()
        {
            if(BootManager == null) return;

            BootManager.BootFailed -= OnBootFailed;
            BootManager.BootComplete -= OnBootComplete;

            // Without an output builder nothing else was subscribed.
            if(OutputBuilder == null) return;

            RequestData -= OutputBuilder.Request;
            ConfigureData -= OutputBuilder.Configure;

            BootManager.BootComplete -= OutputBuilder.OnBootComplete;
            BootManager.BootPhase2 -= OutputBuilder.OnBootPhase2;
            BootManager.BootPhase1 -= OutputBuilder.OnBootPhase1;
            BootManager.BootStart -= OutputBuilder.OnBootStart;
        }


        private void SubscribeToGNSSDataFactory()
        {
            SiRFGNSSDataFactory.WeekTimeReceived += OnWeekTimeReceived;
            SiRFGNSSDataFactory.TrackingStateReceived += OnTrackingStateReceived;
            SiRFGNSSDataFactory.PositionSolutionReceived += OnPositionSolutionReceived;
            NMEAGNSSDataFactory.WeekTimeReceived += OnWeekTimeReceived;
            NMEAGNSSDataFactory.TrackingStateReceived += OnTrackingStateReceived;
            NMEAGNSSDataFactory.PositionSolutionReceived += OnPositionSolutionReceived;
        }

        private void UnsubscribeFromGNSSDataFactory()
        {
            NMEAGNSSDataFactory.PositionSolutionReceived -= OnPositionSolutionReceived;
            NMEAGNSSDataFactory.TrackingStateReceived -= OnTrackingStateReceived;
            NMEAGNSSDataFactory.WeekTimeReceived -= OnWeekTimeReceived;
            SiRFGNSSDataFactory.PositionSolutionReceived -= OnPositionSolutionReceived;
            SiRFGNSSDataFactory.TrackingStateReceived -= OnTrackingStateReceived;
            SiRFGNSSDataFactory.WeekTimeReceived -= OnWeekTimeReceived;
        }

        private void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities)
        {
            // Time, tracking and position data are only passed on after a successful boot.
            SubscribeToGNSSDataFactory();
            PublishInitialised(info, capabilities);
        }

        private void OnBootFailed()
        {
            if(BootManager != null)
            {
                BootManager.Stop();
                // Unsubscribed before publishing, so a failure is reported only once and no
                // further boot events arrive.
                UnsubscribeFromBootManager();
            }

            PublishInitialiseFailed();
            // Close disposes the boot manager; its handlers must not touch it after this point.
            Close();        // So shut down the connection
        }

        private void CloseInternal()
        {
            if(Connection != null)
            {
                // Suspended first so no more input arrives while the handlers are being detached.
                Connection.Suspend();
            }

            UnsubscribeFromGNSSDataFactory();
            UnsubscribeFromBootManager();
            UnsubscribeFromConverters(NMEAInputConverter, SiRFInputConverter);

            if(BootManager != null)
            {
                BootManager.Dispose();
                BootManager = null;
            }
        }

        // Controls the max number of reboots - defined to 3
        private int RebootsLeft { get; set; }

        // DataFactory state.
        private GNSSDataFactoryStateData GNSSDataFactoryStateData { get; set; }

        // Basic data factories
        private NMEABasicReceivedDataFactory NMEABasicDataFactory { get; set; }
        private SiRFBasicReceivedDataFactory SiRFBasicDataFactory { get; set; }

        // GNSS data factories
        private SiRFGNSSReceivedDataFactory SiRFGNSSDataFactory { get; set; }
        private NMEAGNSSReceivedDataFactory NMEAGNSSDataFactory { get; set; }

        // Converters of basic data to SiRF/NMEA sentences
        private NMEAInputConverter NMEAInputConverter { get; set; }
        private SiRFInputConverter SiRFInputConverter { get; set; }

        // For putting sentences into the right native protocol. Will only be non-null
        // if the connection supports sending data.
        private SiRFOutputBuilder OutputBuilder { get; set; }

        private SiRFBootManager BootManager { get; set; }
        #endregion
    }
}
