namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    using System;
    using System.Collections.ObjectModel;
    using Brimeto.BRANELOR.GalneNix.CoralReef;
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    /// <summary>
    /// This class represents data information returned by a DCOL RetOpt command.
    /// </summary>
    public sealed class DCOLRetOpt : DCOLReceivedDataBase
    {
        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData.DCOLRetOpt"/> class.
        /// </summary>
        /// <param name="frame">
        /// Frame containing received data.
        /// </param>
        public DCOLRetOpt(IDCOLReceivedFrame frame)
            : base(frame, DCOLReceivedDataID.RetOpt)
        {
            // Any exception thrown while reading the page selector or dispatching is logged and
            // swallowed here. The object is then left with Data null and is never marked valid, so
            // callers must check validity before using Data.
            try
            {
                // This first payload byte has two roles. It selects the page, and on page 0 it is
                // also the elevation mask value. Page 1 and page 2 are signalled by the reserved
                // values 91 and 92, which is why the mask byte is cast to OptionPageID below.
                byte elevationMask = 0;
                // This read advances the frame cursor past the selector byte. Every Process method
                // assumes the cursor sits just after it, so this read must stay first.
                FrameAccessor.GetValue(frame, out elevationMask);

                IOptionPage optionPage = null;

                // The enum only names 0, 91 and 92. Every other byte value reaches the default
                // branch.
                switch ((OptionPageID)elevationMask)
                {
                    case OptionPageID.Page0:
                        optionPage = ProcessPage0Options(frame, elevationMask);
                        break;
                    case OptionPageID.Page1:
                        optionPage = ProcessPage1Options(frame);
                        break;
                    case OptionPageID.Page2:
                        optionPage = ProcessPage2Options(frame);
                        break;
                    default:
                        // Values 1 through 90 are ordinary elevation masks, so they are decoded as
                        // page 0 with that mask. Values 93 through 255 match no page, so
                        // optionPage stays null.
                        if (elevationMask < (byte)OptionPageID.Page1)
                        {
                            // The raw byte is passed through so that page 0 keeps the mask value
                            // that was actually received. For example, 15 gives a page 0 with
                            // ElevationMask 15.
                            optionPage = ProcessPage0Options(frame, elevationMask);
                        }
                        break;
                }

                // A selector byte above 92 leaves no page. The constructor then returns without
                // setting Data or calling MarkValid.
                if (optionPage == null)
                {
                    // Returning here leaves the instance invalid rather than throwing, so an
                    // unknown page never reaches callers as data.
                    return;
                }

                // Data is assigned before MarkValid so that once the reply counts as valid, its
                // page is already readable.
                this.Data = optionPage;

                // The validity timestamp comes from the frame, not from the current clock, so it
                // reflects when the reply was received. A Process method that caught its own
                // exception still returns a page. That page is marked valid here, with the fields
                // after the failing read left at their defaults.
                this.MarkValid(frame.Timestamp);
            }
            catch (Exception e)
            {
                // Only logging happens here. The frame cursor may be left mid-payload after a
                // failure.
                Log.Instance<DCOLRetOpt>(this).Error(e.Message, e);
            }
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Gets retOpt data.
        /// </summary>
        public IOptionPage Data { get; private set; }

        #endregion Properties 
 
        #region Methods (6) 

        // Public Methods (1) 

        /// <summary>
        /// Clone data.
        /// </summary>
        /// <returns>
        /// A copy of data.
        /// </returns>
        public override object Clone()
        {
            // This goes through the private copy constructor, which passes other to the base
            // class and copies Data.
            return new DCOLRetOpt(this);
        }

        // Private Methods (5) 

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="other">
        /// An instance of DCOLRetOpt to copy.
        /// </param>
        private DCOLRetOpt(DCOLRetOpt other)
            : base(other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            this.Data = other.Data;
        }

        /// <summary>
        /// Page 0 is a fixed-order sequential layout. Each read advances the frame cursor by the
        /// width of its type: one byte for GetValue, two for the UInt16 and Int16 reads, and four
        /// for the UInt32 read. Reordering, inserting or removing a line shifts every later field.
        /// </summary>
        private IOptionPage ProcessPage0Options(IDCOLReceivedFrame frame, byte elevationMask)
        {
            OptionPage0 page0 = null;
            // A short or malformed frame makes a read throw partway through. The exception is
            // caught so the partially filled page0 is still returned, with unread fields at zero.
            try
            {
                // The page is created inside the try, so a failure before this line makes the
                // method return null. The constructor then treats that as no page.
                page0 = new OptionPage0();

                // ElevationMask is not read from the frame. It is the selector byte already
                // consumed by the constructor, so page 0 byte reads start with PDOPMask.
                page0.ElevationMask = elevationMask;
                page0.PDOPMask = FrameAccessor.GetValue(frame);
                // SyncTime and FastestMeasurementTime are two-byte fields. Together they occupy
                // four bytes after the single PDOPMask byte.
                page0.SyncTime = FrameAccessor.GetUInt16Value(frame);
                page0.FastestMeasurementTime = FrameAccessor.GetUInt16Value(frame);
                page0.CurrentPortID = FrameAccessor.GetValue(frame);
                page0.PortsAvailable = FrameAccessor.GetValue(frame);
                page0.OperationL1L2 = FrameAccessor.GetValue(frame);
                page0.CarrierPhase = FrameAccessor.GetValue(frame);
                page0.KinematicMode = FrameAccessor.GetValue(frame);
                page0.LocatorMode = FrameAccessor.GetValue(frame);
                page0.PowerUpOption = FrameAccessor.GetValue(frame);
                page0.RTK1Option = FrameAccessor.GetValue(frame);
                page0.RTK2Option = FrameAccessor.GetValue(frame);
                page0.TailBuoyOption = FrameAccessor.GetValue(frame);
                page0.PathFinderOption = FrameAccessor.GetValue(frame);
                page0.LandSeismicOption = FrameAccessor.GetValue(frame);
                page0.NMEAOutputs = FrameAccessor.GetValue(frame);
                page0.RTCM1Input = FrameAccessor.GetValue(frame);
                page0.RTCM2Input = FrameAccessor.GetValue(frame);
                page0.RTCM1Output = FrameAccessor.GetValue(frame);
                page0.RTCM2Output = FrameAccessor.GetValue(frame);
                page0.NavOption = FrameAccessor.GetValue(frame);
                page0.FirmwareUpdate = FrameAccessor.GetValue(frame);
                page0.EventMarker = FrameAccessor.GetValue(frame);
                page0.PulsePerSecond = FrameAccessor.GetValue(frame);
                // MemoryInstalled is the only four-byte field on page 0. Reading it as a byte
                // would misalign every field after it.
                page0.MemoryInstalled = FrameAccessor.GetUInt32Value(frame);
                page0.PercentMemoryUsed = FrameAccessor.GetValue(frame);
                page0.RTCMNetwork = FrameAccessor.GetValue(frame);
                page0.IonoFree = FrameAccessor.GetValue(frame);
                page0.DataFormat = FrameAccessor.GetValue(frame);
                // DataOffset is a two-byte field placed between single-byte fields.
                page0.DataOffset = FrameAccessor.GetUInt16Value(frame);
                page0.PositionStatistics = FrameAccessor.GetValue(frame);
                page0.ModemInterface = FrameAccessor.GetValue(frame);
                page0.LocalDatumProj = FrameAccessor.GetValue(frame);
                page0.RealTimeSurveyData = FrameAccessor.GetValue(frame);
                page0.WeltatorOption = FrameAccessor.GetValue(frame);
                page0.SummaryRTKOptions = FrameAccessor.GetValue(frame);
                page0.SummaryOptions1 = FrameAccessor.GetValue(frame);
                page0.ReceiverType = FrameAccessor.GetValue(frame);
                page0.RadioDrivers = FrameAccessor.GetValue(frame);
                page0.MoreOptions1 = FrameAccessor.GetValue(frame);
                page0.FirmwareExpiry = FrameAccessor.GetValue(frame);
                page0.MoreOptions2 = FrameAccessor.GetValue(frame);
                // ExtendedReceiverID is the last field read. A frame that ends before it still
                // yields a page with this value zero, because the exception is swallowed.
                page0.ExtendedReceiverID = FrameAccessor.GetUInt16Value(frame);
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRetOpt>(this).Error(e.Message, e);
            }

            return page0;
        }

        /// <summary>
        /// Page 1 is also read sequentially from just after the selector byte. The layout is: one
        /// byte, three two-byte values, three four-byte option blocks, a two-byte hardware version,
        /// two three-byte geofencing arrays, then four single bytes.
        /// </summary>
        private IOptionPage ProcessPage1Options(IDCOLReceivedFrame frame)
        {
            OptionPage1 page1 = null;
            // As on page 0, a read failure is logged and the partly filled page is returned.
            // Fields that were not reached stay zero or null.
            try
            {
                page1 = new OptionPage1();
                page1.PagesSupported = FrameAccessor.GetValue(frame);
                // RTKRangeLimit, RTKRangeHysteresis and FirmwareDowngradeLimit are signed two-byte
                // values, unlike the unsigned two-byte fields on page 0.
                page1.RTKRangeLimit = FrameAccessor.GetInt16Value(frame);
                page1.RTKRangeHysteresis = FrameAccessor.GetInt16Value(frame);
                page1.FirmwareDowngradeLimit = FrameAccessor.GetInt16Value(frame);
                // Exactly three four-byte words are read, which is twelve bytes. They are meant to
                // be tested against OptionBlock0Type, OptionBlock1Type and OptionBlock2Type, in
                // that order.
                page1.OptionBlockBits = FrameAccessor.GetUInt32Values(frame, 3);
                page1.HardwareVersion = FrameAccessor.GetInt16Value(frame);
                // Each geofencing field takes exactly three bytes. The array is wrapped read-only
                // so consumers cannot alter the decoded bytes through the property.
                page1.RTKGeofencingOptions = new ReadOnlyCollection<byte>(FrameAccessor.GetValue(frame, 3));
                page1.PPGeofencingOptions = new ReadOnlyCollection<byte>(FrameAccessor.GetValue(frame, 3));
                // The value is stored as a single byte even though ExtraFirmwareOptions1Type is
                // declared over uint. Only its lowest eight flag bits can appear.
                page1.ExtraFirmwareOptions1 = FrameAccessor.GetValue(frame);
                page1.RadioDetailInfo = FrameAccessor.GetValue(frame);
                page1.SupportedDataLoggingSessionsCount = FrameAccessor.GetValue(frame);
                // ExtraFirmwareOptions2 is likewise a single byte. The flags defined for it are
                // the 0x08 and 0x10 bits.
                page1.ExtraFirmwareOptions2 = FrameAccessor.GetValue(frame);
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRetOpt>(this).Error(e.Message, e);
            }

            return page1;
        }

        /// <summary>
        /// Page 2 is not read as one contiguous run. The cursor is moved to fixed positions
        /// relative to the payload, so bytes between those positions are skipped. Each jump is
        /// needed: consecutive reads alone would land on the wrong bytes.
        /// </summary>
        private IOptionPage ProcessPage2Options(IDCOLReceivedFrame frame)
        {
            OptionPage2 page2 = null;
            // Failures are logged and the page is returned with only the fields read so far.
            try
            {
                // Positions are measured from the payload start plus three bytes. For example,
                // with PayloadStartIndex 4, offset is 7 and LocationRTK is read at index 60.
                int offset = frame.PayloadStartIndex + 3;
                page2 = new OptionPage2();

                // LocationRTK is the single byte at offset + 53. Bytes offset + 54 to + 56 are
                // skipped.
                frame.Index = offset + 53;
                page2.LocationRTK = FrameAccessor.GetValue(frame);

                // RTXStdSubEndDate is a signed two-byte value at offset + 57 and + 58. Bytes up to
                // offset + 65 are skipped by the next jump.
                frame.Index = offset + 57;
                page2.RTXStdSubEndDate = FrameAccessor.GetInt16Value(frame);

                frame.Index = offset + 66;
                // RTXxFillSubEndDate takes offset + 66 and + 67. No jump follows, so
                // RTXRAINSubEndDate is read from offset + 68 and + 69.
                page2.RTXxFillSubEndDate = FrameAccessor.GetInt16Value(frame);

                // This read relies on the cursor having advanced two bytes from the previous read.
                // It must stay immediately after it.
                page2.RTXRAINSubEndDate = FrameAccessor.GetInt16Value(frame);

                // This jump starts the start-date pair at offset + 70. RTXStdSubStartDate and
                // RTXRAINSubStartDate take + 70 to + 73.
                frame.Index = offset + 70;
                page2.RTXStdSubStartDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXRAINSubStartDate = FrameAccessor.GetInt16Value(frame);

                // RTXxFillSubStartDate takes offset + 74 and + 75. RTXHoursPurchased follows at +
                // 76 and + 77. Bytes + 78 and + 79 are skipped.
                frame.Index = offset + 74;
                page2.RTXxFillSubStartDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXHoursPurchased = FrameAccessor.GetInt16Value(frame);

                // From offset + 80 the page is a contiguous run of six two-byte values ending at
                // offset + 91. These are the Stinger, Lite and Lite L1 start and end dates, and
                // their order is fixed.
                frame.Index = offset + 80;
                page2.RTXStingerSubStartDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXStingerSubEndDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXLiteSubStartDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXLiteSubEndDate = FrameAccessor.GetInt16Value(frame);

                page2.RTXLiteL1SubStartDate = FrameAccessor.GetInt16Value(frame);

                // This is the last read. The frame must reach offset + 91, or this field stays
                // zero after the logged exception.
                page2.RTXLiteL1SubEndDate = FrameAccessor.GetInt16Value(frame);
            }
            catch (Exception e)
            {
                Log.Instance<DCOLRetOpt>(this).Error(e.Message, e);
            }

            return page2;
        }
        #endregion Methods 

        #region Nested Types (4)

        /// <summary>
        /// Represents RetOpt page with ID = 0.
        /// </summary>
        public class OptionPage0 : IOptionPage
        {
            #region Enums (1)

            /// <summary>
            /// The values 1 and 2 are what the OperationL1L2 byte is compared against. The property
            /// itself stays a raw byte, so other received values are kept unchanged.
            /// </summary>
            public enum L1L2Operation
            {
                /// <summary>
                /// 1
                /// </summary>
                L1Only = 1,

                /// <summary>
                /// 2
                /// </summary>
                L1AndL2 = 2
            }

            #endregion Enums

            #region Properties (43)

            /// <summary>
            /// Gets PageID.
            /// </summary>
            public OptionPageID PageID { get { return OptionPageID.Page0; } }

            /// <summary>
            /// Gets or sets ElevationMask.
            /// </summary>
            public byte ElevationMask { get; set; }

            /// <summary>
            /// Gets or sets PDOPMask.
            /// </summary>
            public byte PDOPMask { get; set; }

            /// <summary>
            /// Gets or sets SyncTime.
            /// </summary>
            public ushort SyncTime { get; set; }

            /// <summary>
            /// Gets or sets FastestMeasurementTime.
            /// </summary>
            public ushort FastestMeasurementTime { get; set; }

            /// <summary>
            /// Gets or sets CurrentPortID.
            /// </summary>
            public byte CurrentPortID { get; set; }

            /// <summary>
            /// Gets or sets PortsAvailable.
            /// </summary>
            public byte PortsAvailable { get; set; }

            /// <summary>
            /// Gets or sets OperationL1L2.
            /// </summary>
            public byte OperationL1L2 { get; set; }

            /// <summary>
            /// Gets or sets CarrierPhase.
            /// </summary>
            public byte CarrierPhase { get; set; }

            /// <summary>
            /// Gets or sets KinematicMode.
            /// </summary>
            public byte KinematicMode { get; set; }

            /// <summary>
            /// Gets or sets LocatorMode.
            /// </summary>
            public byte LocatorMode { get; set; }

            /// <summary>
            /// Gets or sets PowerUpOption.
            /// </summary>
            public byte PowerUpOption { get; set; }

            /// <summary>
            /// Gets or sets RTK1Option.
            /// </summary>
            public byte RTK1Option { get; set; }

            /// <summary>
            /// Gets or sets RTK2Option.
            /// </summary>
            public byte RTK2Option { get; set; }

            /// <summary>
            /// Gets or sets TailBuoyOption.
            /// </summary>
            public byte TailBuoyOption { get; set; }

            /// <summary>
            /// Gets or sets PathFinderOption.
            /// </summary>
            public byte PathFinderOption { get; set; }

            /// <summary>
            /// Gets or sets LandSeismicOption.
            /// </summary>
            public byte LandSeismicOption { get; set; }

            /// <summary>
            /// Gets or sets NMEAOutputs.
            /// </summary>
            public byte NMEAOutputs { get; set; }

            /// <summary>
            /// Gets or sets RTCM1Input.
            /// </summary>
            public byte RTCM1Input { get; set; }

            /// <summary>
            /// Gets or sets RTCM2Input.
            /// </summary>
            public byte RTCM2Input { get; set; }

            /// <summary>
            /// Gets or sets RTCM1Output.
            /// </summary>
            public byte RTCM1Output { get; set; }

            /// <summary>
            /// Gets or sets RTCM2Output.
            /// </summary>
            public byte RTCM2Output { get; set; }

            /// <summary>
            /// Gets or sets NavOption.
            /// </summary>
            public byte NavOption { get; set; }

            /// <summary>
            /// Gets or sets FirmwareUpdate.
            /// </summary>
            public byte FirmwareUpdate { get; set; }

            /// <summary>
            /// Gets or sets EventMarker.
            /// </summary>
            public byte EventMarker { get; set; }

            /// <summary>
            /// Gets or sets PulsePerSecond.
            /// </summary>
            public byte PulsePerSecond { get; set; }

            /// <summary>
            /// Gets or sets MemoryInstalled.
            /// </summary>
            public uint MemoryInstalled { get; set; }

            /// <summary>
            /// Gets or sets PercentMemoryUsed.
            /// </summary>
            public byte PercentMemoryUsed { get; set; }

            /// <summary>
            /// Gets or sets RTCMNetwork.
            /// </summary>
            public byte RTCMNetwork { get; set; }

            /// <summary>
            /// Gets or sets IonoFree.
            /// </summary>
            public byte IonoFree { get; set; }

            /// <summary>
            /// Gets or sets DataFormat.
            /// </summary>
            public byte DataFormat { get; set; }

            /// <summary>
            /// Gets or sets DataOffset.
            /// </summary>
            public ushort DataOffset { get; set; }

            /// <summary>
            /// Gets or sets PositionStatistics.
            /// </summary>
            public byte PositionStatistics { get; set; }

            /// <summary>
            /// Gets or sets ModemInterface.
            /// </summary>
            public byte ModemInterface { get; set; }

            /// <summary>
            /// Gets or sets LocalDatumProj.
            /// </summary>
            public byte LocalDatumProj { get; set; }

            /// <summary>
            /// Gets or sets RealTimeSurveyData.
            /// </summary>
            public byte RealTimeSurveyData { get; set; }

            /// <summary>
            /// Gets or sets WeltatorOption.
            /// </summary>
            public byte WeltatorOption { get; set; }

            /// <summary>
            /// Gets or sets SummaryRTKOptions.
            /// </summary>
            public byte SummaryRTKOptions { get; set; }

            /// <summary>
            /// Gets or sets SummaryOptions1.
            /// </summary>
            public byte SummaryOptions1 { get; set; }

            /// <summary>
            /// Gets or sets ReceiverType.
            /// </summary>
            public byte ReceiverType { get; set; }

            /// <summary>
            /// Gets or sets RadioDrivers.
            /// </summary>
            public byte RadioDrivers { get; set; }

            /// <summary>
            /// Gets or sets MoreOptions1.
            /// </summary>
            public byte MoreOptions1 { get; set; }

            /// <summary>
            /// Gets or sets FirmwareExpiry.
            /// </summary>
            public byte FirmwareExpiry { get; set; }

            /// <summary>
            /// Gets or sets MoreOptions2.
            /// </summary>
            public byte MoreOptions2 { get; set; }

            /// <summary>
            /// Gets or sets ExtendedReceiverID.
            /// </summary>
            public ushort ExtendedReceiverID { get; set; }

            #endregion Properties

            /// <summary>
            /// The explicit empty constructor leaves every field at zero until ProcessPage0Options
            /// fills it.
            /// </summary>
            public OptionPage0()
            {
            }
        }

        /// <summary>
        /// Represents RetOpt page with ID = 1.
        /// </summary>
        public class OptionPage1 : IOptionPage
        {
            #region Properties (16)

            /// <summary>
            /// Gets PageID.
            /// </summary>
            public OptionPageID PageID { get { return OptionPageID.Page1; } }

            /// <summary>
            /// Gets or sets PagesSupported.
            /// </summary>
            public byte PagesSupported { get; set; }
            
            /// <summary>
            /// Gets or sets RTKRangeLimit.
            /// </summary>
            public short RTKRangeLimit { get; set; }
            
            /// <summary>
            /// Gets or sets RTKRangeHysteresis.
            /// </summary>
            public short RTKRangeHysteresis { get; set; }
            
            /// <summary>
            /// Gets or sets FirmwareDowngradeLimit.
            /// </summary>
            public short FirmwareDowngradeLimit { get; set; }

            /// <summary>
            /// Gets or sets OptionBlockBits.
            /// </summary>
            public ReadOnlyCollection<uint> OptionBlockBits { get; set; }
            
            /// <summary>
            /// Gets or sets HardwareVersion.
            /// </summary>
            public short HardwareVersion { get; set; }
            
            /// <summary>
            /// Gets or sets RTKGeofencingOptions.
            /// </summary>
            public ReadOnlyCollection<byte> RTKGeofencingOptions { get; set; }
            
            /// <summary>
            /// Gets or sets PPGeofencingOptions.
            /// </summary>
            public ReadOnlyCollection<byte> PPGeofencingOptions { get; set; }
            
            /// <summary>
            /// Gets or sets ExtraFirmwareOptions1.
            /// </summary>
            public byte ExtraFirmwareOptions1 { get; set; }
            
            /// <summary>
            /// Gets or sets RadioDetailInfo.
            /// </summary>
            public byte RadioDetailInfo { get; set; }
            
            /// <summary>
            /// Gets or sets SupportedDataLoggingSessionsCount.
            /// </summary>
            public byte SupportedDataLoggingSessionsCount { get; set; }
            
            /// <summary>
            /// Gets or sets ExtraFirmwareOptions2.
            /// </summary>
            public byte ExtraFirmwareOptions2 { get; set; }

            #endregion Properties

            #region Nested Types (5)

            #region ExtraFirmwareOptions1Type (2)

            /// <summary>
            /// Describes ExtraFirmwareOptions1.
            /// </summary>
            [FlagsAttribute]
            public enum ExtraFirmwareOptions1Type : uint
            {
                /// <summary>
                /// GLONASS L2 and C/A firmware capable.
                /// </summary>
                GLONASSL2CACapable = 0x00000001,

                /// <summary>
                /// PPP over GPRS firmware capable.
                /// </summary>
                PPPOverGPRSCapable = 0x00000002,

                /// <summary>
                /// PPP NAT firmware capable.
                /// </summary>
                PPPNATCapable = 0x00000004,

                /// <summary>
                /// Anti-spoof firmware capable.
                /// </summary>
                AntiSpoofCapable = 0x00000008,

                /// <summary>
                /// CMRx decoding capable.
                /// </summary>
                CMRxDecodingCapable = 0x00000010,

                /// <summary>
                /// CMRx encoding capable.
                /// </summary>
                CMRxEncodingCapable = 0x00000020,

                /// <summary>
                /// Enhanced GNSS capable.
                /// </summary>
                EnhancedGNSSCapable = 0x00000040,

                /// <summary>
                /// Reserved.
                /// </summary>
                Reserved = 0x00000080
            }
            #endregion ExtraFirmwareOptions1Type

            #region ExtraFirmwareOptions2Type (1)

            /// <summary>
            /// Describes ExtraFirmwareOptions2.
            /// </summary>
            public enum ExtraFirmwareOptions2Type : uint
            {
                /// <summary>
                /// RTX capable
                /// </summary>
                RTXCapable = 0x00000008,

                /// <summary>
                /// RTX L Band capable
                /// </summary>
                RTXLBandCapable = 0x00000010,
            }

            #endregion ExtraFirmwareOptions2Type

            #region OptionBlock0Type (1)

            /// <summary>
            /// Describes OptionBlock0.
            /// </summary>
            [FlagsAttribute]
            public enum OptionBlock0Type : uint
            {
                /// <summary>
                /// Enable CMR inputs.
                /// </summary>
                CMRInputs = 0x00000001,

                /// <summary>
                /// Enable CMR outputs.
                /// </summary>
                CMROutputs = 0x00000002,

                /// <summary>
                /// Enable RTCM inputs.
                /// </summary>
                RTCMInputs = 0x00000004,

                /// <summary>
                /// Enable RTCM outputs.
                /// </summary>
                RTCMOutputs = 0x00000008,

                /// <summary>
                /// Enable JX1100 radio driver.
                /// </summary>
                JX1100RadioDriver = 0x00000010,

                /// <summary>
                /// Enable TrimCAN.
                /// </summary>
                TrimCAN = 0x00000020,

                /// <summary>
                /// Enable Data Collector use.
                /// </summary>
                DataCollectorUsePermitted = 0x00000040,

                /// <summary>
                /// Enable binary outputs RT17.
                /// </summary>
                BinaryOutputsRT17 = 0x00000080,

                /// <summary>
                /// Moving base option.
                /// </summary>
                MovingBase = 0x00000100,

                /// <summary>
                /// Enable measurements 10 Hz.
                /// </summary>
                Measurements10Hz = 0x00000200,

                /// <summary>
                /// Enable measurements 20 Hz.
                /// </summary>
                Measurements20Hz = 0x00000400,

                /// <summary>
                /// Enable internal data logging.
                /// </summary>
                InternalDataLogging = 0x00000800,

                /// <summary>
                /// Enable Guidance.
                /// </summary>
                Guidance = 0x00001000,

                /// <summary>
                /// 12 channel capable.
                /// </summary>
                TwelveChannels = 0x00002000,

                /// <summary>
                /// Event markers.
                /// </summary>
                EventMarkers = 0x00004000,

                /// <summary>
                /// Disable high accuracy NMEA.
                /// </summary>
                DisableHighAccuracyNMEA = 0x00008000,

                /// <summary>
                /// Enable force RTK float positions.
                /// </summary>
                ForceRTKFloatPositions = 0x00010000,

                /// <summary>
                /// Enable RSIM output.
                /// </summary>
                RSIMOutput = 0x00020000,

                /// <summary>
                /// Enable Bluetooth.
                /// </summary>
                Bluetooth = 0x00040000,

                /// <summary>
                /// Enable L2 outputs disabled.
                /// </summary>
                L2OutputsDisabled = 0x00080000,

                /// <summary>
                /// Enable beta bomb disabled.
                /// </summary>
                BetaBombDisabled = 0x00100000,

                /// <summary>
                /// Enable L2CS support.
                /// </summary>
                L2CSSupport = 0x00200000,

                /// <summary>
                /// Enable internal UHF radio tx permitted.
                /// </summary>
                IntUHFRadioTXPermitted = 0x00400000,

                /// <summary>
                /// Enable internal GPRS permitted.
                /// </summary>
                InternalGPRSPermitted = 0x00800000,

                /// <summary>
                /// Enable faster 1Hz disabled.
                /// </summary>
                Faster1HzDisabled = 0x01000000,

                /// <summary>
                /// Enables DC lite.
                /// </summary>
                DCLite = 0x02000000,

                /// <summary>
                /// Enable NMEA outputs disabled.
                /// </summary>
                NMEAOutputsDisabled = 0x04000000,

                /// <summary>
                /// Enable VRS disabled.
                /// </summary>
                VRSDisabled = 0x08000000,

                /// <summary>
                /// Enable RTCM D GPS only.
                /// </summary>
                RTCMDGPSOnly = 0x10000000,

                /// <summary>
                /// Enable GPS L5 available.
                /// </summary>
                GPSL5Available = 0x20000000,

                /// <summary>
                /// Enable support omilstarXP and HP.
                /// </summary>
                SupportOmniSTARXPAndHP = 0x40000000,

                /// <summary>
                /// Enable everest disabled.
                /// </summary>
                EverestDisabled = 0x80000000,
            }
            #endregion OptionBlock0Type

            #region OptionBlock1Type (1)

            /// <summary>
            /// Describes OptionBlock1.
            /// </summary>
            [FlagsAttribute]
            public enum OptionBlock1Type : uint
            {
                /// <summary>
                /// Enable GLONASS Available.
                /// </summary>
                GLONASSAvailable = 0x00000001,

                /// <summary>
                /// Enable webUI enabled.
                /// </summary>
                WebUIEnabled = 0x00000002,

                /// <summary>
                /// Enable USB OTG hard drive enabled.
                /// </summary>
                USBOTGHardDriveEnabled = 0x00000004,

                /// <summary>
                /// Enable 2 watt internal radio enabled.
                /// </summary>
                TwoWattIntRadioEnabled = 0x00000008, 

                /// <summary>
                /// Enable DGPS style RTC output.
                /// </summary>
                DGPSStyleRTCOutput = 0x00000010,

                /// <summary>
                /// Operate in GPS heading mode only.
                /// </summary>
                OperateInHeadingModeOnly = 0x00000020,

                /// <summary>
                /// Generate kinematic CMRs only.
                /// </summary>
                GenerateKinematicCMRsOnly = 0x00000040,

                /// <summary>
                /// Process kinematic CMRs only.
                /// </summary>
                ProcessKinematicCMRsOnly = 0x00000080,

                /// <summary>
                /// Force RTK float.
                /// </summary>
                ForceRTKFloat = 0x00000100,

                /// <summary>
                /// Output scrambled CMRs.
                /// </summary>
                OutputScrambledCMRs = 0x00000200,

                /// <summary>
                /// Drametix RTCM output.
                /// </summary>
                DrametixRTCMOutput = 0x00000400,

                /// <summary>
                /// Enable login required.
                /// </summary>
                LoginRequired = 0X00000800,

                /// <summary>
                /// Enable SBAS disabled.
                /// </summary>
                SBASDisabled = 0x00001000,

                /// <summary>
                /// Enable FTP server disabled.
                /// </summary>
                FTPServerDisabled = 0x00002000,

                /// <summary>
                /// Enable USB disabled.
                /// </summary>
                USBDisabled = 0x00004000,

                /// <summary>
                /// Enable CMRx output disabled.
                /// </summary>
                CMRxOutputDisabled = 0x00008000,

                /// <summary>
                /// Enable CMRx input disabled.
                /// </summary>
                CMRxInputDisabled = 0x00010000,

                /// <summary>
                /// Enable GPS enabled
                /// </summary>
                CDGPSEnabled = 0x00020000,
                
                /// <summary>
                /// Enable RTKPlus enabled
                /// </summary>
                RTKPlusEnabled = 0x00040000,

                /// <summary>
                /// Enable GIO_VESV tracking enabled.
                /// </summary>
                GIOVESVTrackingEnabled = 0x00080000,

                /// <summary>
                /// Enable BeiDou enabled.
                /// </summary>
                BeiDouEnabled = 0x00100000,

                /// <summary>
                /// Enable L1E GPS enabled.
                /// </summary>
                L1EGPSEnabled = 0x00200000,

                /// <summary>
                /// Enable L1C GPS enabled.
                /// </summary>
                L1CGPSEnabled = 0x00400000,

                /// <summary>
                /// Enable Galileo enabled.
                /// </summary>
                GalileoEnabled = 0x00800000,

                /// <summary>
                /// Enable CAN multiplexing enabled.
                /// </summary>
                CANMultiplexEnabled = 0x01000000,

                /// <summary>
                /// Enable Scrambled CMRx enabled.
                /// </summary>
                ScrambledCMRxEnabled = 0x02000000,

                /// <summary>
                /// Enable Limited RTK initialisation enabled.
                /// </summary>
                LimitedRTKInitEnabled = 0x04000000,

                /// <summary>
                /// Enable Only COCOM for velocities enabled.
                /// </summary>
                VelOnlyCOCOMEnabled = 0x08000000,

                /// <summary>
                /// Enable CMRx output scrambled enabled.
                /// </summary>
                CMRxOutputScrambled = 0x10000000,

                /// <summary>
                /// Enable Program interface enabled.
                /// </summary>
                ProgramInterfaceEnabled = 0x20000000,

                /// <summary>
                /// Enable Vector antenna disabled.
                /// </summary>
                VectorAntennaDisabled = 0x40000000,

                /// <summary>
                /// Enable 1 pulse per second disabled.
                /// </summary>
                OnePPSDisabled = 0x80000000
            }
            #endregion OptionBlock1Type

            #region OptionBlock2Type (1)

            /// <summary>
            /// Describes OptionBlock2.
            /// </summary>
            public enum OptionBlock2Type : uint
            {
                /// <summary>
                /// TerraModel System Enabled
                /// </summary>
                TerraModelSystemEnabled = 0x00000001,

                /// <summary>
                /// Enables collection of sensors data TsenAccel, TsenGravity and TsenGyro
                /// </summary>
                SensorsEnabled = 0x00000002,

                /// <summary>
                /// QZSS System Enabled
                /// </summary>
                QZSSEnabled = 0x00000004,

                /// <summary>
                /// Enables collection of Galileo E6 and QZSS L6 (QZSS L6 tracking mode supports LEX) measurements
                /// </summary>
                E6IncludingQZSSLEXEnabled = 0x00000008,

                /// <summary>
                /// RTK Enabled at L1
                /// </summary>
                L1RTKEnabled = 0x00000010,

                /// <summary>
                /// Position Monitoring Service Enabled
                /// </summary>
                PositionMonitoringEnabled = 0x00000020,

                /// <summary>
                /// Gives access to the WiFi capabilities of the DSceptor
                /// </summary>
                WiFiEnabled = 0x00000040,

                /// <summary>
                /// Disables the satellite ephemeris server
                /// </summary>
                EphemerisServerEnabled = 0x00000080,

                /// <summary>
                /// Disables the satellite almanac server
                /// </summary>
                AlmanacServerEnabled = 0x00000100,

                /// <summary>
                /// Enables Drametix WebUI features
                /// </summary>
                DrametixWebUIEnabled = 0x00000200,

                /// <summary>
                /// Enables the scrambled CMRx v3 format
                /// </summary>
                ScrambledCMRxV3Enabled = 0x00000400,

                /// <summary>
                /// Supports the narrow band mag 1312 GPS antenna
                /// </summary>
                NarrowBandMSSAntenna = 0x00000800,

                /// <summary>
                /// Enables support for the receipt of Galileo E6 signals  Note, this option must be used in conjunction with MoreOptions1 Bit 26 [0x04000000 – Eploration receiver]
                /// </summary>
                GalileoE6Enabled = 0x00001000,

                /// <summary>
                /// Enables the option to track IRNSS signals
                /// </summary>
                IRNSSEnabled = 0x00002000,
            }

            #endregion OptionBlock2Type

            #endregion Nested Types
        }

        /// <summary>
        /// Represents RetOpt page with ID = 2.
        /// </summary>
        public class OptionPage2 : IOptionPage
        {
            #region Enums (1)

            /// <summary>
            /// Describes LocationRTK.
            /// </summary>
            public enum LocationRTKType
            {
                /// <summary>
                /// Dither is disabled 1.
                /// </summary>
                Dither_Disabled1 = 0,

                /// <summary>
                /// Dither is set to 7 cm horizontal and 10 cm vertical.
                /// </summary>
                Dither_H7cm_V10cm = 1,

                /// <summary>
                /// Dither is set to 7 cm horizontal and 2 cm vertical.
                /// </summary>
                Dither_H7cm_V2cm = 2,

                /// <summary>
                /// Dither is disabled 2.
                /// </summary>
                Dither_Disabled2 = 255
            }

            #endregion Enums

            #region Properties (14)

            /// <summary>
            /// Gets PageID.
            /// </summary>
            public OptionPageID PageID { get { return OptionPageID.Page2; } }

            
            /// <summary>
            /// Gets or sets LocationRTK.
            /// </summary>
            public byte LocationRTK { get; set; }

            /// <summary>
            /// Gets or sets RTXStdSubEndDate.
            /// </summary>
            public short RTXStdSubEndDate { get; set; }

            /// <summary>
            /// Gets or sets RTXxFillSubEndDate.
            /// </summary>
            public short RTXxFillSubEndDate { get; set; }
            
            /// <summary>
            /// Gets or sets RTXRAINSubEndDate.
            /// </summary>
            public short RTXRAINSubEndDate { get; set; }

            /// <summary>
            /// Gets or sets RTXStdSubStartDate.
            /// </summary>
            public short RTXStdSubStartDate { get; set; }
            
            /// <summary>
            /// Gets or sets RTXRAINSubStartDate.
            /// </summary>
            public short RTXRAINSubStartDate { get; set; }
            
            /// <summary>
            /// Gets or sets RTXxFillSubStartDate.
            /// </summary>
            public short RTXxFillSubStartDate { get; set; }

            /// <summary>
            /// Gets or sets RTXHoursPurchased.
            /// </summary>
            public short RTXHoursPurchased { get; set; }

            /// <summary>
            /// Gets or sets RTXStingerSubStartDate.
            /// </summary>
            public short RTXStingerSubStartDate { get; set; }

            /// <summary>
            /// Gets or sets RTXStingerSubEndDate.
            /// </summary>
            public short RTXStingerSubEndDate { get; set; }
            
            /// <summary>
            /// Gets or sets RTXLiteSubStartDate.
            /// </summary>
            public short RTXLiteSubStartDate { get; set; }

            /// <summary>
            /// Gets or sets RTXLiteSubEndDate.
            /// </summary>
            public short RTXLiteSubEndDate { get; set; }

            /// <summary>
            /// Gets or sets RTXLiteL1SubStartDate.
            /// </summary>
            public short RTXLiteL1SubStartDate { get; set; }

            /// <summary>
            /// Gets or sets RTXLiteL1SubEndDate.
            /// </summary>
            public short RTXLiteL1SubEndDate { get; set; }

            #endregion Properties
        }

        /// <summary>
        /// Describes RetOpt page ID.
        /// </summary>
        public enum OptionPageID
        {
            /// <summary>
            /// Page 0.
            /// </summary>
            Page0 = 0,

            /// <summary>
            /// Page 1.
            /// </summary>
            Page1 = 91,

            /// <summary>
            /// Page 2.
            /// </summary>
            Page2 = 92
        }

        /// <summary>
        /// Represents common interface for all OptionPages.
        /// </summary>
        public interface IOptionPage
        {
            /// <summary>
            /// Gets PageID.
            /// </summary>
            OptionPageID PageID { get; }
        }

        #region tRTXSubscriptionDateType (2)

        /// <summary>
        /// Represents offset to the RTX subscription date types.
        /// </summary>
        private enum tRTXSubscriptionDateType
        {
            /// <summary>
            /// Subscription currently not enabled.
            /// </summary>
            NotSet1 = 0x00,

            /// <summary>
            /// Subscription currently not enabled.
            /// </summary>
            NotSet2 = unchecked ((int)0xffffff00)
        }

        #endregion tRTXSubscriptionDateType

        #endregion Nested Types 
    }
}
