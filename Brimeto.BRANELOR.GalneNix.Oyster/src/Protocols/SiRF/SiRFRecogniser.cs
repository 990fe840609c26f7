/*
 * Identifies a SiRF-based receiver by polling it for its software version and checking the reply.
 * The recogniser exposes one SiRF input converter, backed by its own basic-data factory. Any NMEA
 * data that arrives triggers a version poll. A SiRF software-version reply is matched against
 * SiRFSupportInfo, which publishes either Recognised, with the receiver and chipset, or
 * NotSupported.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Recognises SiRF Based Receivers.  DeviceRecogniser to be used
    /// with DeviceDetecter.
    /// </summary>
    public class SiRFRecogniser : DeviceRecogniserBase
    {
        /// <summary>
        /// Read-only view over _converters, created once in the constructor and returned on every
        /// InputConverters call.
        /// </summary>
        private ReadOnlyCollection<IBasicInputConverter> _readOnlyConverter;

        /// <summary>
        /// @see IDeviceRecogniser
        /// </summary>
        public override event ProtectedEventHandler<IDeviceInfo> Recognised;

        /// <summary>
        /// @see IDeviceRecogniser
        /// </summary>
        public override event ProtectedEventHandler<IDeviceInfo> NotSupported;

        /// <summary>
        /// Constructor
        /// </summary>
        public SiRFRecogniser()
        {
            // Field initialisers run before this body, so _dataFactory and _converters already
            // exist when the converter is built.
            Description = "SiRF";
            _converters.Add(new SiRFInputConverter(_dataFactory));
            _readOnlyConverter = new System.Collections.ObjectModel.ReadOnlyCollection<IBasicInputConverter>(_converters);
        }

        #region IDeviceRecogniser Implementation
        /// <summary>
        /// @see IDeviceDetecter
        /// </summary>
        public override ReadOnlyCollection<IBasicInputConverter> InputConverters
        {
            get { return _readOnlyConverter; }
        }

        /// <summary>
        /// @see IDeviceRecogniser
        /// </summary>
        /// <remarks>
        /// Sends a SiRF specific "Messages in Binary" message to find out the
        /// receiver's software version.
        /// </remarks>
        public override void PromptDevice()
        {
            // Each call sends a fresh poll; nothing limits how often it is sent.
            SiRFPollSoftwareVersion message = new SiRFPollSoftwareVersion();
            SendData(message);
        }
        #endregion

        #region Received Data
        /// <summary>
        /// @see IDeviceRecogniser
        /// </summary>
        protected override void OnBasicDataReceived(IBasicReceivedData receivedData)
        {
            // NMEA data is checked first. Anything that is neither NMEA nor SiRF is ignored.
            INMEAReceivedData nmeaData = receivedData as INMEAReceivedData;
            if(nmeaData != null)
            {
                OnNMEADataReceived(nmeaData);
                return;
            }

            ISiRFReceivedData sirfData = receivedData as ISiRFReceivedData;
            if(sirfData == null)
            {
                return;
            }

            OnSiRFDataReceived(sirfData);
        }

        /// <summary>
        /// NMEA data has been received, prompt the device to get its
        /// software version.
        /// </summary>
        /// <param name="receivedData">INMEAReceivedData</param>
        protected void OnNMEADataReceived(INMEAReceivedData receivedData)
        {
            // The NMEA content itself is not used: seeing any NMEA traffic only triggers a version
            // poll.
            PromptDevice();
        }

        /// <summary>
        /// Checks whether received data contains requested SiRF software version 
        /// </summary>
        /// <param name="receivedData">ISiRFReceivedData</param>
        protected void OnSiRFDataReceived(ISiRFReceivedData receivedData)
        {
            Log.Instance<SiRFRecogniser>(this).DebugFormat("[SiRF] Packet ID: {0}", receivedData.ID);
            // Every SiRF packet is logged, but only software-version replies go on to recognition.
            if(receivedData.ID != SiRFReceivedDataID.SoftwareVersion) return;

            // Guards the casts below, since a matching ID alone does not guarantee the concrete
            // type.
            if(!(receivedData is SiRFSoftwareVersion)) return;

            string receiver = "";
            string chipset = "";
            IDeviceInfo info = new DeviceInfo();
            info.Protocol = "SiRF";

            // The lookup first tries the text between the first and last '#'. If that fails, it
            // falls back to a supported chipset name found in the version. On failure the
            // published info carries only the protocol.
            if(!SiRFSupportInfo.ReceiverFromVersionString((receivedData as SiRFSoftwareVersion).Version, out receiver))
            {
                ProtectedEventHandlerHelper.Publish(NotSupported, info);
            }
            else
            {
                // The return value is ignored, so Chipset stays null when no supported chipset
                // name appears in the version string.
                SiRFSupportInfo.ChipsetFromVersionString((receivedData as SiRFSoftwareVersion).Version, out chipset);
                
                info.DeviceID = receiver;
                info.Chipset = chipset;
                ProtectedEventHandlerHelper.Publish(Recognised, info);
            }
        }
        #endregion

        #region Fields
        private SiRFBasicReceivedDataFactory _dataFactory = new SiRFBasicReceivedDataFactory();

        private List<IBasicInputConverter> _converters = new List<IBasicInputConverter>();
        #endregion
    }
}
