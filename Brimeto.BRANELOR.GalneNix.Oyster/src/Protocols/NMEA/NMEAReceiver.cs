/*
 * Connects a GNSS receiver base to an NMEA byte stream. Open creates an input converter, routes
 * its NMEADataReceived events into the GNSS data factory, and subscribes the factory's week-time,
 * position and tracking events to the base handlers before it opens the connection. Close detaches
 * the factory events and then suspends the connection and unhooks the converter. Initialisation
 * queues a boot-complete step that publishes empty receiver info and capabilities.
 */
using System;

using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.CoralReef;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
  public class NMEAReceiver : GNSSReceiverBase {
    private const int MaxReboots = 3;

    /// <summary>
    /// Shared state object, passed to the GNSS data factory when it is created.
    /// </summary>
    private GNSSDataFactoryStateData GNSSDataFactoryStateData { get; set; }
    private NMEABasicReceivedDataFactory NMEABasicDataFactory { get; set; }
    private NMEAGNSSReceivedDataFactory NMEAGNSSDataFactory { get; set; }
    private NMEAInputConverter NMEAInputConverter { get; set; }
    private int RebootsLeft { get; set; }


    public NMEAReceiver() {
      GNSSDataFactoryStateData = new GNSSDataFactoryStateData();
      NMEABasicDataFactory = new NMEABasicReceivedDataFactory();
      // Both factories are created once per receiver, but a new converter is created on every
      // Open.
      NMEAGNSSDataFactory = new NMEAGNSSReceivedDataFactory(GNSSDataFactoryStateData);
    }

    #region Base overrides

    #region Setup / release
    public override void Open(IConnection connection) {
      // RebootsLeft is set back to MaxReboots each time the receiver is opened.
      RebootsLeft = MaxReboots;

      // The converter produces basic data through NMEABasicDataFactory. Subscribing before
      // installing means its events reach the GNSS factory from the first sentence.
      NMEAInputConverter = new NMEAInputConverter(NMEABasicDataFactory);
      SubscribeToConverter(NMEAInputConverter);
      InstallInputConverter(NMEAInputConverter);

      SubscribeToEvents();

      // Opening the base connection is done last, so every handler is already attached.
      base.Open(connection);
    }

    /// <summary>
    /// Close method.
    /// </summary>
    /// <exception cref="ObjectDisposedException">
    /// This object was disposed.
    /// </exception>
    public override void Close() {
      // Factory events are removed before CloseInternal so that no position or tracking events are
      // raised while the connection suspends.
      UnsubscribeFromEvents();

      CloseInternal();
    }
    #endregion

    /// <summary>
    /// Initialise the receiver and get it ready to work.
    /// </summary>
    protected override void OnInitialise() {
      base.OnInitialise();

      IReceiverInfo info = new ReceiverInfo();
      IReceiverCapabilities cap = new ReceiverCapabilities();
      // Boot completion runs later on the work queue, not inside OnInitialise. The info and
      // capabilities objects are new defaults.
      WorkQueue.Enqueue<IReceiverInfo, IReceiverCapabilities>(OnBootComplete, info, cap);
    }

    /// <summary>
    /// Disposes of unmanaged resources. 
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Disposing runs only CloseInternal; the factory event subscriptions are removed only by
        // Close.
        CloseInternal();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region Private methods
    private void SubscribeToConverter(NMEAInputConverter converterNMEA) {
      converterNMEA.NMEADataReceived += NMEAGNSSDataFactory.OnDataReceived;
    }

    private void UnsubscribeFromConverter(NMEAInputConverter converterNMEA) {
      converterNMEA.NMEADataReceived -= NMEAGNSSDataFactory.OnDataReceived;
    }

    private void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities) {
      PublishInitialised(info, capabilities);
    }

    private void CloseInternal() {
      // Both checks allow CloseInternal to run when Open was never called.
      if (null != Connection) {
        Connection.Suspend();
      }

      if (null != NMEAInputConverter) {
        UnsubscribeFromConverter(NMEAInputConverter);
      }
    }

    private void SubscribeToEvents() {
      NMEAGNSSDataFactory.WeekTimeReceived += OnWeekTimeReceived;
      NMEAGNSSDataFactory.PositionSolutionReceived += OnPositionSolutionReceived;
      NMEAGNSSDataFactory.TrackingStateReceived += OnTrackingStateReceived;
    }

    private void UnsubscribeFromEvents() {
      NMEAGNSSDataFactory.TrackingStateReceived -= OnTrackingStateReceived;
      NMEAGNSSDataFactory.PositionSolutionReceived -= OnPositionSolutionReceived;
      NMEAGNSSDataFactory.WeekTimeReceived -= OnWeekTimeReceived;
    }
    #endregion
  }
}
