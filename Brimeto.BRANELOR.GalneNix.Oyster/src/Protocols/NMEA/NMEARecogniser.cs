using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA {
  /// <summary>
  /// Detects whether a particular source of data corresponds to an NMEA receiver or not.
  /// </summary>
  public class NMEARecogniser : DeviceRecogniserBase {
    /// <summary>
    /// Implementations should fire this event when the NMEA receiver has been
    /// recognised, i.e. when the implementation has received data from the NMEA receiver
    /// matching the format expected.
    /// </summary>
    public override event ProtectedEventHandler<IDeviceInfo> Recognised;

    /// <summary>
    /// Implementations should fire this event when the recogniser is sure that the data
    /// cannot be streamed from some NMEA receiver. 
    /// </summary>
    public override event ProtectedEventHandler<IDeviceInfo> NotSupported;

    private NMEABasicReceivedDataFactory _dataFactory = new NMEABasicReceivedDataFactory();
    /// <summary>
    /// The data factory must exist before any converter is built from it, because the converter
    /// takes it as a constructor argument.
    /// </summary>
    private List<IBasicInputConverter> _converters = new List<IBasicInputConverter>(); // order of creation is important, data factory should be created first
    private ReadOnlyCollection<IBasicInputConverter> _readOnlyConverter;
    private bool _hasFinished = false;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public NMEARecogniser() {
      Description = "NMEA";

      _converters.Add(new NMEAInputConverter(_dataFactory));
      _readOnlyConverter = new ReadOnlyCollection<IBasicInputConverter>(_converters);
    }

    /// <summary>
    /// Returns the input converters to which this recogniser will send the
    /// data from the COM port that connects to the device. The connection is normally
    /// set in the two-parameter version of the Initialise method from ICommunicationFactory.
    /// The order in which the converters are returned is important, if there are
    /// dependencies. The input converters are required for immediate execution.
    /// </summary>
    /// <see cref="Initialise(ICommunicationFactory, Brimeto.BRANELOR.GalneNix.CoralReef.Connections.ConnectionParameters)"/>
    public override ReadOnlyCollection<IBasicInputConverter> InputConverters {
      get { return _readOnlyConverter; }
    }

    /// <summary>
    /// When called, the recogniser should request for data from the device. The
    /// implementation of this method can be empty if there are arrangements for the
    /// device to send data without being asked, otherwise an initial request should be issued.
    /// </summary>
    public override void PromptDevice() {
      // intentionally empty, NMEA device will keep streaming once started
    }

    /// <summary>
    /// Called when new data is received on a particular COM port to which this recogniser
    /// has an IBasicInputConverter.
    /// </summary>
    /// <param name="data">The data received from one of the input converters.</param>
    protected override void OnBasicDataReceived(IBasicReceivedData data) {
      // After recognition succeeds, all further data is ignored, so Recognised fires at most once
      // per recogniser.
      if (_hasFinished) return;

      INMEAReceivedData nmeaData = data as INMEAReceivedData;

      if (null == nmeaData) {
        // Any basic data that is not NMEA raises NotSupported with null device info. This can fire
        // repeatedly, and it can fire before an NMEA sentence arrives on the same port.
        ProtectedEventHandlerHelper.Publish<IDeviceInfo, IDeviceInfo>(NotSupported, null);
      } else {
        _hasFinished = true;

        // No model is read from the stream, so every NMEA device is reported with the same generic
        // ID and an empty chipset.
        IDeviceInfo info = new DeviceInfo();
        info.DeviceID = "Generic NMEA";
        info.Protocol = "NMEA";
        info.Chipset = "";
        
        ProtectedEventHandlerHelper.Publish(Recognised, info);
      }
    }
  }
}
