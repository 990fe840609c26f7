using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
	/// Responsible for publising a device info structure on recognising an attached GPS device. 
	/// 
	/// Deals only in Input Converters and publishes DeviceInfo
	/// 
	/// It will be up to products that use the API to convert each converter to 
	/// IReceivedDataFactory for their product specific use.
    /// 
    /// Published Events:
    ///     DeviceInfo - for most cases this will be the one that constructs a DeviceInfo.
    /// 
	/// </summary>
	public class DCOLRecogniser : DeviceRecogniserBase
    {
        /// <summary>
        /// The BRANELOR events
        /// </summary>
        public override event ProtectedEventHandler<IDeviceInfo> Recognised;
        public override event ProtectedEventHandler<IDeviceInfo> NotSupported;

        //store for our instance of the data factory
        private readonly DCOLBasicReceivedDataFactory _dataFactory = new DCOLBasicReceivedDataFactory();

        //store of our input converters
        private readonly List<IBasicInputConverter> _converters = new List<IBasicInputConverter>();

        //readonly collection to expose the input converters
        private ReadOnlyCollection<IBasicInputConverter> _readOnlyConverter;

        
        /// <summary>
        /// Constructor
        /// </summary>
        public DCOLRecogniser()
        {
            Description = "DCOL";

            //construct and store a new input converter
            _converters.Add(new DCOLInputConverter(_dataFactory));

            //after we've added any input converter we can construct the readonly collection from the list
            _readOnlyConverter = new ReadOnlyCollection<IBasicInputConverter>(_converters);
        }

        /// <summary>
        /// Accessor for the converters
        /// </summary>
        public override ReadOnlyCollection<IBasicInputConverter> InputConverters
        {
            get { return _readOnlyConverter; }
        }

        /// <summary>
        /// Issues through the appropriate commands through the SendData function
        /// </summary>
        public override void PromptDevice()
        {
            SendData(new DCOLBreakReq());
        }

         /// <summary>
        /// Checks the received data for it's ID and publishes the DeviceInfo
        /// </summary>
        /// <param name="data">The data received.</param>
        protected override void OnBasicDataReceived(IBasicReceivedData data)
        {
            // Anything that is not DCOL received data is ignored here, so other protocols on the
            // same stream do not reach the switch.
            var dcolData = data as IDCOLReceivedData;
            if (dcolData == null) return;

            switch (dcolData.ID)
            {
                case DCOLReceivedDataID.BreakRet:
                    {
                        // The cast relies on BreakRet records always being built as DCOLBreakRet;
                        // a different type with this ID would throw here.
                        var breakRet = (DCOLBreakRet)dcolData;
                        var breakInfo = new DCOLBreakInfo(breakRet.Data);
                        IDeviceInfo deviceInfo = new DeviceInfo();
                        deviceInfo.Protocol = "DCOL";
                        deviceInfo.Chipset = "Maxwell V";
                        deviceInfo.DeviceID = breakInfo.ProductName;
                        // Defaults to false and is only set true when the break reply carries a
                        // reference version.
                        deviceInfo.AlphaBetaFirmware = false;
                        deviceInfo.ProductVersion = breakInfo.SoftwareVersion;
                        if (breakInfo.RefVer != null)
                        {
                            deviceInfo.AlphaBetaFirmware = true;
                            deviceInfo.ReferenceVersion = breakInfo.RefVer;
                        }
                        // CoreVersion is left at its default when the reply has no core version,
                        // rather than being set to null.
                        if (breakInfo.CoreVer != null)
                        {
                            deviceInfo.CoreVersion = breakInfo.CoreVer;
                        }
                        deviceInfo.SerialID = breakInfo.Serial;
                        // Only a break reply publishes Recognised; every other ID falls through,
                        // and NotSupported is never raised in this class.
                        ProtectedEventHandlerHelper.Publish(Recognised, deviceInfo);
                    }
                    break;

                default:
                    break;
            }

        }
    }
}
