using System.Collections.Generic;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    /// <summary>
    /// DCOL, although the GSOF message is derived from the DCOL application file record.
    /// </summary>
    /// <seealso cref="DCOLSendDataBase" />
    public sealed class DCOLAppFile : DCOLSendDataBase
    {
        #region RecordType

        private enum RecordType : int
        {
            FileStorage = 0,

            GeneralControls = 1,

            SerialPortBaudFormat = 2,

            ReferenceNode = 3,

            OperationalAlarms = 4,

            DataLogging = 5,

            SVControl = 6,

            OutputMessage = 7,

            Antenna = 8,

            DeviceControl = 9,

            StaticKinematic = 10,

            CoordinateSystem = 11,

            TimedActivation = 14,

            CSIB = 15,

            RTMCInputMessage = 16,

            ChannelControl = 17,

            LightBarConfig = 18,

            Guide = 19,

            LightBarButton = 20,

            XmeasControl = 21,

            SBASSettings = 22,

            DisplayControls = 23,

            ShutDownReceiver = 24,

            TDMABaseSettings = 25,

            GPSHeading = 26,

            MetControls = 29,

            RTKNetworkControl = 30,

            ModemInitialisation = 31,

            CANPortProtocol = 32,

            AngleSensorInput = 33,

            GradeControlVector = 34,

            AntennaModel = 35,

            LaserTransmitter = 36,

            Filtering = 37,

            ReceiverMode = 38,

            OriginalCoordSystem = 39,
        }

        #endregion RecordType

        #region DeviceType

        private enum DeviceType : int
        {
            /// <summary>
            /// Apply to instrument like a CS.
            /// </summary>
            All = 0,
        }

        #endregion DeviceType

        #region AppFileEntry

        /// <summary>
        /// One output message request: which port, which message family, which GSOF subtype, and
        /// how often. All are raw bytes as written to the frame.
        /// </summary>
        struct AppFileEntry
        {
            public byte _portID;

            public byte _outputMsgType;

            public byte _gsofMsgSubType;

            public byte _outputFrequency;
        }

        #endregion AppFileEntry

        #region OutputMsgType

        /// <summary>
        /// Values written as the output message type byte of each entry. The constructor and Add
        /// take plain bytes, so values outside this enum are passed through unchanged.
        /// </summary>
        public enum OutputMsgType : int
        {
            /// <summary>
            /// All ports and all outputs.
            /// </summary>
            AllPortsAllOutputs = 0,

            /// <summary>
            /// The current port specified in the entry.
            /// </summary>
            CurrentPortAllOutputs = 255,

            /// <summary>
            /// GSOF.
            /// </summary>
            GSOF = 10,
        }

        #endregion OutputMsgType

        #region OutputFrequency

        /// <summary>
        /// Codes for the output rate, not rates themselves. For example, 3 means 1 Hz and 11 means
        /// 2 Hz, so the numeric order does not follow the frequency order.
        /// </summary>
        public enum OutputFrequency : int
        {
            /// <summary>
            /// Off.
            /// </summary>
            Off = 0,

            /// <summary>
            /// 10 Hz.
            /// </summary>
            TenHz = 1,

            /// <summary>
            /// 5 Hz.
            /// </summary>
            FiveHz = 2,

            /// <summary>
            /// 1 Hz.
            /// </summary>
            OneHz = 3,

            /// <summary>
            /// 2 second.
            /// </summary>
            TwoSeconds = 4,

            /// <summary>
            /// 5 second.
            /// </summary>
            FiveSeconds = 5,

            /// <summary>
            /// 10 second.
            /// </summary>
            TenSeconds = 6,

            /// <summary>
            /// 30 second.
            /// </summary>
            ThirtySeconds = 7,

            /// <summary>
            /// 60 second.
            /// </summary>
            SixtySeconds = 8,

            /// <summary>
            /// 5 minute.
            /// </summary>
            FiveMinutes = 9,

            /// <summary>
            /// 10 minute.
            /// </summary>
            TenMinutes = 10,

            /// <summary>
            /// 2 Hz.
            /// </summary>
            TwoHz = 11,

            /// <summary>
            /// 15 second.
            /// </summary>
            FifteenSeconds = 12,

            /// <summary>
            /// 20 Hz.
            /// </summary>
            TwentyHz = 13,

            /// <summary>
            /// Once only.
            /// </summary>
            OnceOnly = 255,
        }

        #endregion OutputFrequency

        #region StartApplicationFlag

        private enum StartApplicationFlag : int
        {
            DontApply = 0,

            Apply = 1
        }

        #endregion StartApplicationFlag

        #region FactorySettingsFlag

        /// <summary>
        /// Specifies if factory settings are to be applied to the application file.
        /// </summary>
        private enum FactorySettingsFlag : int
        {
            /// <summary>
            /// Apply after all records in the Application File.
            /// </summary>
            SpecifiedOnly = 0,

            /// <summary>
            /// Apply all Factory Settings before the other entries.
            /// </summary>
            SetAllPrior = 1
        }

        #endregion FactorySettingsFlag

        #region GSOFMsgSubType

        /// <summary>
        /// Values written as the GSOF subtype byte of each entry.
        /// </summary>
        public enum GSOFMsgSubType : int
        {
            /// <summary>
            /// All outputs off.To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 255.
            /// </summary>
            AllOutputsOff = 0,

            /// <summary>
            /// Position time.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 1.
            /// </summary>
            PositionTime = 1,

            /// <summary>
            /// Position lat, long, height.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 2.
            /// </summary>
            PositionLLH = 2,

            /// <summary>
            /// Position x,y,z. To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 3.
            /// </summary>
            PositionECEF = 3,

            /// <summary>
            /// No old style equivalent.
            /// </summary>
            LocalDatum = 4,

            /// <summary>
            /// No old style equivalent.
            /// </summary>
            LocalZone = 5,

            /// <summary>
            /// No old style equivalent.
            /// </summary>
            ECEFDelta = 6,

            TangentPlaneDelta = 7,

            /// <summary>
            /// Position and Velocity.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 8.
            /// </summary>
            PositionVelocity = 8,

            /// <summary>
            /// Position dop information.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 9.
            /// </summary>
            PositionDOPInfo = 9,

            /// <summary>
            /// Position clock info.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 10.
            /// </summary>
            PositionClockInfo = 10,

            /// <summary>
            /// Position104 VCV Info.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 11.
            /// </summary>
            PositionVCV = 11,

            /// <summary>
            /// Position Sigmas.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 12.
            /// </summary>
            PositionSigmas = 12,

            /// <summary>
            /// SV Brief Info.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 33.
            /// </summary>
            SVBriefInfo = 13,

            /// <summary>
            /// SV Detailed Info.
            /// To convert to the old style NMEA0183 protocol, in the Application File Application Output Message Record, set GSOF Message Subtype to 34.
            /// </summary>
            SVDetailedInfo = 14,

            /// <summary>
            /// Receiver Serial Number.
            /// No old style equivalent.
            /// </summary>
            ReceiverSerialNumber = 15,

            /// <summary>
            /// Current Time.
            /// No old style equivalent.
            /// </summary>
            CurrentTime = 16,

            /// <summary>
            /// Differential Data Link Output Status.
            /// No old style equivalent.
            /// </summary>
            DiffDataLink = 17,

            /// <summary>
            /// RTK.
            /// No old style equivalent.
            /// </summary>
            RTK = 18,

            /// <summary>
            /// Detailed RTK.
            /// No old style equivalent.
            /// </summary>
            DetailedRTK = 19,

            /// <summary>
            /// RTK Error Report.
            /// No old style equivalent.
            /// </summary>
            RTKErrorReport = 20,

            /// <summary>
            /// SV Tech Info.
            /// No old style equivalent.
            /// </summary>
            SVTechInfo = 23,

            /// <summary>
            /// SV Fault Detection Info.
            /// No old style equivalent.
            /// </summary>
            SVFaultDetectionInfo = 24,

            /// <summary>
            /// Receiver AD Values.
            /// No old style equivalent.
            /// </summary>
            ReceiverADValues = 25,

            /// <summary>
            /// Position time UTC.
            /// No old style equivalent.
            /// </summary>
            PositionTimeUTC = 26,

            /// <summary>
            /// Attitude Info.
            /// No old style equivalent.
            /// </summary>
            AttitudeInfo = 27,

            /// <summary>
            /// MS860 Master Diags.
            /// No old style equivalent.
            /// </summary>
            MS860MasterDiags = 28,

            /// <summary>
            /// MS860 Slave Diags.
            /// No old style equivalent.
            /// </summary>
            MS860SlaveDiags = 29,

            /// <summary>
            /// Controls Info.
            /// No old style equivalent.
            /// </summary>
            ControlsInfo = 30,

            /// <summary>
            /// All SV Brief Info.
            /// No old style equivalent.
            /// </summary>
            AllSVBriefInfo = 33,

            /// <summary>
            /// All SV Detailed Info.
            /// No old style equivalent.
            /// </summary>
            AllSVDetailedInfo = 34,

            /// <summary>
            /// Position Type Info.
            /// No old style equivalent.
            /// </summary>
            PositionTypeInfo = 38,

            /// <summary>
            /// All SV Detailed Info MP.
            /// No old style equivalent.
            /// </summary>
            AllSVDetailedInfoMP = 48,

            OutputsOff = 0xFE
        }

        #endregion GSOFMsgSubType

        #region Private data

        /// <summary>
        /// Created lazily by Add. The public constructor always adds one entry, so an instance
        /// built through it is never empty.
        /// </summary>
        private List<AppFileEntry> _entries;

        #endregion Private data

        #region DCOLAppFile

        /// <summary>
        /// Starts the file with a single entry; further entries can be appended with Add before the
        /// frame is built.
        /// </summary>
        public DCOLAppFile(byte portID, byte outputMsgType, byte gsofMsgSubType, byte outputFrequency)
            : base(DCOLSendDataID.AppFile)
        {
            Add(portID, outputMsgType, gsofMsgSubType, outputFrequency);
        }

        #endregion DCOLAppFile

        #region Add

        /// <summary>
        /// Add an entry to the current application file.
        /// </summary>
        /// <param name="portID">Port identifier.</param>
        /// <param name="outputMsgType">Output message type.</param>
        /// <param name="gsofMsgSubType">GSOF message subtype.</param>
        /// <param name="outputFrequency">Requested output frequency.</param>
        public void Add(byte portID, byte outputMsgType, byte gsofMsgSubType, byte outputFrequency)
        {
            AppFileEntry entry;
            entry._portID = portID;
            entry._outputMsgType = outputMsgType;
            entry._gsofMsgSubType = gsofMsgSubType;
            entry._outputFrequency = outputFrequency;
            if (_entries == null)
            {
                _entries = new List<AppFileEntry>();
            }
            _entries.Add(entry);
        }

        #endregion Add

        #region Clone

        /// <summary>
        /// Produce a deep copy of the object.
        /// </summary>
        /// <returns> A deep copy of the object. </returns>
        public override object Clone()
        {
            return new DCOLAppFile(this);
        }

        #endregion Clone

        #region BuildFrame

        /// <summary>
        /// Writes a 7-byte header followed by one 7-byte output-message record per entry. For
        /// example, two entries produce 7 + 2 × 7 = 21 payload bytes.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)3);
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, (byte)0);

            foreach (AppFileEntry entry in _entries)
            {
                FrameAccessor.Add(frame, (byte)DCOLAppFile.RecordType.OutputMessage);
                // The record length byte counts the five bytes that follow it: message type, port,
                // frequency, a zero byte and subtype.
                FrameAccessor.Add(frame, (byte)5);
                // The record field order is message type, port, frequency, then subtype. This
                // differs from the order of Add's parameters.
                FrameAccessor.Add(frame, (byte)entry._outputMsgType);
                FrameAccessor.Add(frame, (byte)entry._portID);
                FrameAccessor.Add(frame, (byte)entry._outputFrequency);
                FrameAccessor.Add(frame, (byte)0);
                FrameAccessor.Add(frame, (byte)entry._gsofMsgSubType);
            }

        }

        #endregion BuildFrame

        #region DCOLAppFile

        private DCOLAppFile(DCOLAppFile other)
            : base(other)
        {
            // Copies the list so that entries added to the clone do not affect the source, and
            // vice versa. The entries are value types, so the copy is fully independent.
            _entries = other._entries.ToList();
        }

        #endregion DCOLAppFile
    }
}
