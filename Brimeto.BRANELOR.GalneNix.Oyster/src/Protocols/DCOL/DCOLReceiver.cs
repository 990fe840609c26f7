/*
 * Runs a DCOL GNSS receiver over a connection. Open wires up an input converter, a boot manager
 * and, when the connection can send, an output builder, then starts the boot sequence before
 * opening the base connection. Decoded DCOL data goes from the converter to the GNSS data factory
 * and the boot manager, and the boot manager's phase events are handled by the output builder.
 * When boot completes, the boot wiring is removed, the factory's GNSS events are forwarded to the
 * receiver, and initialisation is published. On failure, the failure is published and the receiver
 * closes.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public class DCOLReceiver : GNSSReceiverBase
    {
        private GNSSDataFactoryStateData GNSSDataFactoryStateData { get;set; }
        private DCOLBasicReceivedDataFactory DCOLBasicDataFactory { get;set; }
        private DCOLGNSSReceivedDataFactory DCOLGNSSDataFactory { get;set; }        
        private DCOLInputConverter DCOLInputConverter { get; set; }
        private DCOLOutputBuilder OutputBuilder { get; set; }
        private DCOLBootManager BootManager { get; set; }

        private int RebootsLeft { get; set; }

        private const int MaxReboots = 3;
                
        public DCOLReceiver()
            : base()
        {
            // The factories are created once per receiver and reused by every Open, while the boot
            // manager, converter and output builder are created anew on each Open.
            GNSSDataFactoryStateData = new GNSSDataFactoryStateData();
            DCOLBasicDataFactory = new DCOLBasicReceivedDataFactory();
            DCOLGNSSDataFactory = new DCOLGNSSReceivedDataFactory(GNSSDataFactoryStateData);
        }


        public override void Open(IConnection connection)
        {
            RebootsLeft = MaxReboots;
            // A new boot manager on each Open means a reopen starts a fresh boot sequence instead
            // of reusing one that was stopped.
            BootManager = new DCOLBootManager();
                        
            // A receive-only connection gets no output builder, so ConfigureData and RequestData
            // are not routed anywhere from here.
            if (connection.CanSendData)
            {
				OutputBuilder = new DCOLOutputBuilder(connection);
				SubscribeOutputBuilder();
                SubscribeOutputBuilderToBootManager();
            }

            SubscribeToBootManager();            

            // The converter parses with the basic factory, and its DCOLDataReceived event feeds
            // both the GNSS factory and the boot manager.
            DCOLInputConverter = new DCOLInputConverter(DCOLBasicDataFactory);
            SubscribeToConverter(DCOLInputConverter);                 

            InstallInputConverter(DCOLInputConverter);

            // All handlers are attached before Start so that no boot event or boot-time data is
            // missed.
            if (BootManager != null)
                BootManager.Start();

   	        base.Open(connection);
        }

        public override void Close()
        {
			CloseInternal();
			base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {            
                CloseInternal();
            }
            base.Dispose(disposing);
        }

        private void SubscribeToConverter(DCOLInputConverter converterDCOL)
        {
            converterDCOL.DCOLDataReceived += DCOLGNSSDataFactory.OnDataReceived;                    

            if (BootManager != null)
                converterDCOL.DCOLDataReceived += BootManager.OnDataReceived;             
        }

        private void UnsubscribeFromConverter(DCOLInputConverter converterDCOL)
        {
            // Close or Dispose can run before Open has ever created a converter, so null is
            // accepted.
            if (converterDCOL == null) return;

            if (BootManager != null)
                converterDCOL.DCOLDataReceived -= BootManager.OnDataReceived;            

            converterDCOL.DCOLDataReceived -= DCOLGNSSDataFactory.OnDataReceived;            
        }

        private void SubscribeOutputBuilderToBootManager()
        {
            if (OutputBuilder == null) return;
            if (BootManager == null) return;

            BootManager.BootStart += OutputBuilder.OnBootStart;
            BootManager.BootPhase1 += OutputBuilder.OnBootPhase1;
            BootManager.LoginRequiredCheck += OutputBuilder.OnLoginRequiredCheck;
            BootManager.LoginPhase1 += OutputBuilder.OnLoginPhase1;
            BootManager.LoginPhase2 += OutputBuilder.OnLoginPhase2;
            BootManager.BootPhase2 += OutputBuilder.OnBootPhase2;
            BootManager.BootPhase3 += OutputBuilder.OnBootPhase3;
            BootManager.BootComplete += OutputBuilder.OnBootComplete;
        }

        private void UnsubscribeOutputBuilderFromBootManager()
        {
            if (OutputBuilder == null) return;
            if (BootManager == null) return;

            // Handlers are removed in reverse of the attach order. Removing a handler that is not
            // attached has no effect, so repeat calls after boot has finished change nothing.
            BootManager.BootComplete -= OutputBuilder.OnBootComplete;
            BootManager.BootPhase3 -= OutputBuilder.OnBootPhase3;
            BootManager.BootPhase2 -= OutputBuilder.OnBootPhase2;
            BootManager.LoginPhase2 -= OutputBuilder.OnLoginPhase2;
            BootManager.LoginPhase1 -= OutputBuilder.OnLoginPhase1;
            BootManager.LoginRequiredCheck -= OutputBuilder.OnLoginRequiredCheck;
            BootManager.BootPhase1 -= OutputBuilder.OnBootPhase1;
            BootManager.BootStart -= OutputBuilder.OnBootStart;
        }
        private void SubscribeToBootManager()
        {
            if (BootManager == null) return;
            BootManager.BootComplete += OnBootComplete;
            BootManager.BootFailed += OnBootFailed;

            // Registered after the receiver's own handler, so on BootComplete the receiver's
            // OnBootComplete runs first. The factory's handler still runs for that raise even
            // though OnBootComplete removes it, because a raise uses the invocation list it
            // started with.
            BootManager.BootComplete += DCOLGNSSDataFactory.OnBootComplete;
        }

        private void UnsubscribeFromBootManager()
        {
            if (BootManager == null) return;
            BootManager.BootComplete -= DCOLGNSSDataFactory.OnBootComplete;
            BootManager.BootFailed -= OnBootFailed;
            BootManager.BootComplete -= OnBootComplete;
        }

        private void SubscribeToGNSSDataFactory()
        {
            // Attached only after boot completes, so GNSS data decoded during boot does not reach
            // these receiver handlers.
            DCOLGNSSDataFactory.HardwareStatusReceived += OnHardwareStatusReceived;
            DCOLGNSSDataFactory.WeekTimeReceived += OnWeekTimeReceived;
            DCOLGNSSDataFactory.TrackingStateReceived += OnTrackingStateReceived;
            DCOLGNSSDataFactory.PositionSolutionReceived += OnPositionSolutionReceived;
            DCOLGNSSDataFactory.RTCStatusReceived += OnRTCStatusReceived;
            DCOLGNSSDataFactory.OmniSTARStatusReceived += OnOmniSTARStatusReceived;
            DCOLGNSSDataFactory.SBASStatusReceived += OnSBASStatusReceived;
            DCOLGNSSDataFactory.ITRFEpochStatusReceived += OnITRFEpochStatusReceived;
            DCOLGNSSDataFactory.RTXSubscriptionStatusReceived += OnRTXSubscriptionStatusReceived;
        }

        private void UnsubscribeFromGNSSDataFactory()
        {
            DCOLGNSSDataFactory.RTXSubscriptionStatusReceived -= OnRTXSubscriptionStatusReceived;
            DCOLGNSSDataFactory.ITRFEpochStatusReceived -= OnITRFEpochStatusReceived;
            DCOLGNSSDataFactory.SBASStatusReceived -= OnSBASStatusReceived;
            DCOLGNSSDataFactory.OmniSTARStatusReceived -= OnOmniSTARStatusReceived;
            DCOLGNSSDataFactory.RTCStatusReceived -= OnRTCStatusReceived;
            DCOLGNSSDataFactory.PositionSolutionReceived -= OnPositionSolutionReceived;
            DCOLGNSSDataFactory.TrackingStateReceived -= OnTrackingStateReceived;
            DCOLGNSSDataFactory.WeekTimeReceived -= OnWeekTimeReceived;
            DCOLGNSSDataFactory.HardwareStatusReceived -= OnHardwareStatusReceived;
        }

        private void SubscribeOutputBuilder()
        {
            if (OutputBuilder == null) return;

            // The receiver's ConfigureData and RequestData events are routed to the output
            // builder.
            ConfigureData += OutputBuilder.Configure;
            RequestData += OutputBuilder.Request;

            // The output builder gets position solutions from the GNSS factory directly, apart
            // from the receiver's own subscription.
            DCOLGNSSDataFactory.PositionSolutionReceived += OutputBuilder.OnPositionSolutionReceived;
            OutputBuilder.InternetStatusReceived += OnOutputBuilderInternetStatusReceived;
        }
        
        private void UnsubscribeOutputBuilder()
        {
            if (OutputBuilder == null) return;

            OutputBuilder.InternetStatusReceived -= OnOutputBuilderInternetStatusReceived;
            DCOLGNSSDataFactory.PositionSolutionReceived -= OutputBuilder.OnPositionSolutionReceived;

            RequestData -= OutputBuilder.Request;
            ConfigureData -= OutputBuilder.Configure;

			// After this the field is null, so a later Close or Dispose returns early above and
			// does not dispose the builder again.
			OutputBuilder.Dispose();
            OutputBuilder = null;
        }

        private void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities)
        {
            // The boot sequence is stopped before its handlers are detached.
            if (BootManager != null)
            BootManager.Stop();

            UnsubscribeOutputBuilderFromBootManager();
            UnsubscribeFromBootManager();

            SubscribeToGNSSDataFactory();

            // The timer exists only when an output builder was created, that is, when the
            // connection can send.
            if (OutputBuilder != null)
                OutputBuilder.StartGNSSDataTimer();

            PublishInitialised(info, capabilities);
        }

        private void OnBootFailed()
        {
            if (BootManager != null)
                BootManager.Stop();

            UnsubscribeOutputBuilderFromBootManager();
            UnsubscribeFromBootManager();

            // Failure is published before Close. The boot detach steps that Close repeats have no
            // effect by then, since the handlers are already gone.
            PublishInitialiseFailed();

            Close();
        }

        private void OnOutputBuilderInternetStatusReceived(IRTCStatusInternet data)
        {
            // Internet status from the output builder is passed on through the base class handler.
            base.OnInternetStatusReceived(data);
        }

        private void CloseInternal()
        {
			// Suspend runs before any handler is removed, while the wiring below is still in
			// place.
			if (Connection != null)
				Connection.Suspend();

            // Runs even if boot never completed; removing handlers that were never attached has no
            // effect.
            UnsubscribeFromGNSSDataFactory();

            UnsubscribeOutputBuilderFromBootManager();
            UnsubscribeFromBootManager();

            UnsubscribeFromConverter(DCOLInputConverter);                        

            // Last, so the output builder is disposed only after the boot manager and the GNSS
            // factory no longer hold its handlers.
            UnsubscribeOutputBuilder();            
        }

    }
}
