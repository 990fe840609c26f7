/*
 * Turns decoded DCOL records from a receiver into typed status objects and raises them as events.
 * OnDataReceived sorts each record by ID and then by sub-type. Each branch either publishes
 * straight away or holds data until a set is complete: a RecStat1 and ADStat pair, seven GSOF
 * position parts, or the pages of a multi-page satellite report. Every published value is
 * timestamped and written into the shared GNSSDataFactoryStateData before subscribers are called.
 * Later steps read it back, such as the tracking state for position satellites and earlier SBAS or
 * RTX status for change checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
using GNSSType = Brimeto.BRANELOR.GalneNix.Oyster.GNSS.GNSSType;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// Factory for one DCOL receiver stream. It implements the receiver-status, epoch-data and
    /// realtime-status event interfaces by exposing one event per published type. It is fed through
    /// the base class's OnDataReceived and OnBootComplete overrides.
    /// </summary>
    public class DCOLGNSSReceivedDataFactory : GNSSReceivedDataFactoryBase<DCOLReceivedFrame, IDCOLReceivedData>, IReceiverStatusEvents, IEpochDataEvents, IRealtimeStatusEvents
    {
        #region Private data

        /// <summary>
        /// Backing delegates for the events below. The publish methods check some of them for null
        /// to skip work when nobody listens (hardware status, ITRF epoch, RTX subscriptions); the
        /// rest are passed to the publish helper as they are.
        /// </summary>
        private ProtectedEventHandler<IHardwareStatus> _hardwareStatusEvent;
        private ProtectedEventHandler<IWeekTime> _weekTimeReceivedEvent;
        private ProtectedEventHandler<ITrackingState> _trackingStateReceivedEvent;
        private ProtectedEventHandler<IPositionSolution> _positionSolutionReceivedEvent;
        private ProtectedEventHandler<IRTCStatus> _rtcStatusReceivedEvent;
        private ProtectedEventHandler<IRTCStatusInternet> _internetStatusReceivedEvent;
        private ProtectedEventHandler<IRTCStatusOmniSTAR> _omniSTARStatusReceivedEvent;
        private ProtectedEventHandler<IRTCStatusSBAS> _sbasStatusReceivedEvent;
        private ProtectedEventHandler<IRTCStatusITRFEpoch> _ITRFEpochStatusReceivedEvent;
        private ProtectedEventHandler<ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>> _rtxSubscriptionStatusReceivedEvent;

        #region Subscribe

        /// <summary>
        /// Each event uses explicit add/remove accessors that combine into the private delegate
        /// field, so the publish methods can read the field directly.
        /// </summary>
        public event ProtectedEventHandler<IHardwareStatus> HardwareStatusReceived
        {
            add => _hardwareStatusEvent += value;
            remove => _hardwareStatusEvent -= value;
        }

        public event ProtectedEventHandler<IWeekTime> WeekTimeReceived
        {
            add => _weekTimeReceivedEvent += value;
            remove => _weekTimeReceivedEvent -= value;
        }

        public event ProtectedEventHandler<ITrackingState> TrackingStateReceived
        {
            add => _trackingStateReceivedEvent += value;
            remove => _trackingStateReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IPositionSolution> PositionSolutionReceived
        {
            add => _positionSolutionReceivedEvent += value;
            remove => _positionSolutionReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IRTCStatus> RTCStatusReceived
        {
            add => _rtcStatusReceivedEvent += value;
            remove => _rtcStatusReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IRTCStatusInternet> InternetStatusReceived
        {
            add => _internetStatusReceivedEvent += value;
            remove => _internetStatusReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IRTCStatusOmniSTAR> OmniSTARStatusReceived
        {
            add => _omniSTARStatusReceivedEvent += value;
            remove => _omniSTARStatusReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IRTCStatusSBAS> SBASStatusReceived
        {
            add => _sbasStatusReceivedEvent += value;
            remove => _sbasStatusReceivedEvent -= value;
        }

        public event ProtectedEventHandler<IRTCStatusITRFEpoch> ITRFEpochStatusReceived
        {
            add => _ITRFEpochStatusReceivedEvent += value;
            remove => _ITRFEpochStatusReceivedEvent -= value;
        }

        public event ProtectedEventHandler<ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>> RTXSubscriptionStatusReceived
        {
            add => _rtxSubscriptionStatusReceivedEvent += value;
            remove => _rtxSubscriptionStatusReceivedEvent -= value;
        }

        #endregion

        #region Receiver Data ID StateData

        /// <summary>
        /// Shared state object from the constructor, kept by reference. Every publish writes its
        /// latest value here, and the GSOF position path, the SBAS clearing check and the RTX
        /// change check read values back from it.
        /// </summary>
        private GNSSDataFactoryStateData StateData { get; set; }
        /// <summary>
        /// Last OmniSTAR service mode decoded from a GetConfig reply; it is copied into each later
        /// OmniSTAR status, so a status that arrives before any config carries the default value.
        /// </summary>
        private OmniSTARServiceType OmniSTARConfigMode { get; set; }
        /// <summary>
        /// Correction age taken from the latest GSOF position type record, converted to int before
        /// it is put into the RTC status.
        /// </summary>
        private int CorrectionAge { get; set; } 

        /// <summary>
        /// Set from option page 1 and copied into every hardware status built afterwards; false
        /// until a page 1 option record has been seen.
        /// </summary>
        private bool HighAccuracyEnabled { get; set; }

        /// <summary>
        /// RecStat1 and ADStat are held here until both halves of a hardware status pair have
        /// arrived; both are set back to null once the pair is published.
        /// </summary>
        private DCOLADStat _adStat { get; set; }
        private DCOLRecStat1 _recStat1 { get; set; }

        /// <summary>
        /// Latest GSOF position parts. They are replaced on each arrival and never cleared, so a
        /// later sigmas record builds a solution from the most recent copy of each part.
        /// </summary>
        private GSOFPositionTime PositionTime { get; set; }
        private GSOFPositionLLH PositionLLH { get; set; }
        private GSOFPositionVelocity PositionVelocity { get; set; }
        private GSOFPositionDOPInfo PositionDOPInfo { get; set; }
        private GSOFPositionClockInfo PositionClockInfo { get; set; }
        private GSOFPositionSigmas PositionSigmas { get; set; }
        private GSOFPositionTypeInfo PositionTypeInfo { get; set; }
        /// <summary>
        /// Pages of the current multi-page satellite report, or null when no set is open.
        /// </summary>
        private List<GSOFAllSVDetailedInfoMP> _gsof48Entries { get; set; }
        #endregion

        #endregion

        #region Public

        /// <summary>
        /// Only stores the shared state; all other held data starts empty, so nothing is published
        /// until the needed records arrive.
        /// </summary>
        public DCOLGNSSReceivedDataFactory(GNSSDataFactoryStateData stateData) : base()
        {
            StateData = stateData;
            if(_internetStatusReceivedEvent != null)
            {
                _internetStatusReceivedEvent.Equals(_internetStatusReceivedEvent);
            }
        }

        /// <summary>
        /// Dispatches on the record ID and casts to the concrete type that ID implies; a record
        /// whose runtime type does not match its ID makes the cast throw. IDs not listed here are
        /// ignored.
        /// </summary>
        public override void OnDataReceived(IDCOLReceivedData receivedData)
        {
            switch(receivedData.ID)
            {
                case DCOLReceivedDataID.RecStat1:
                    {
                        Process((DCOLRecStat1)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.RTKStat:
                    {
                        Process((DCOLRTKStat)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.GSOF:
                    {
                        Process((GSOFReceivedDataBase)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.ADStat:
                    {
                        Process((DCOLADStat)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.RetOpt:
                    {
                        Process((DCOLRetOpt)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.RawData:
                    {
                        Process((RawDataReceivedDataBase)receivedData);
                        break;
                    }
                case DCOLReceivedDataID.OmniSTARStatus:
                    {
                        Process((DCOLOmniSTARStatus)receivedData);
                        break;
                    }
            }
        }

        /// <summary>
        /// Publishes an empty tracking state so that StateData.TrackingState is non-null from boot
        /// onward. The GSOF position path refuses to build a solution while that value is null.
        /// </summary>
        public override void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities)
        {
            PublishTrackingState(new TrackingState());
        }

        public override void Reset()
        {
            
        }

        #endregion

        #region Private methods


        #region Receiver Dataset Processing

        #region Receiver Dataset Processing - Status

        /// <summary>
        /// First half of the hardware status pairing. If a RecStat1 is already held (so no ADStat
        /// has come since), the new one replaces it and any ADStat is dropped, restarting the pair.
        /// Otherwise it is stored and the pair is published if an ADStat is already waiting.
        /// </summary>
        private void Process(DCOLRecStat1 dcolData)
        {

            if (_recStat1 != null)
            {
                _recStat1 = dcolData;
                _adStat = null;
                return;
            }

            _recStat1 = dcolData;

            // Without a held ADStat the pair is incomplete; Process(DCOLADStat) will publish once
            // it arrives.
            if (_adStat == null) return;

            PublishHardwareStatusPair();
        }

        /// <summary>
        /// Publishes the hardware status of the held RecStat1 and ADStat pair.
        /// </summary>
        private void PublishHardwareStatusPair()
        {
            // Both _adStat and _recStat1 must be non-null here; the two Process methods only call
            // this after checking that.
            var hardwareStatus = new HardwareStatus();

            // Battery fields come from one of three sources: smart battery, regular battery, or
            // neither. Only the first two set charging state and the low and dead thresholds.
            if (_adStat.Data.HasSmartBattery)
            {
                // Charging is true only when PowerPort equals 0x02.
                hardwareStatus.IsCharging = (_adStat.Data.PowerPort == 0x02);
                // Percent values from the receiver are scaled to a 0..1 fraction, e.g. a capacity
                // of 87 gives 0.87.
                hardwareStatus.PowerPercent = _adStat.Data.SmartBatteryCapacity / 100.0;
                // The low-battery threshold is a fixed 0.15 for both battery kinds rather than a
                // receiver value.
                hardwareStatus.BatteryLowPercent = 0.15;
                hardwareStatus.BatteryDeadPercent = _adStat.Data.BatteryDeadPercent / 100.0;
            }
            else if (_adStat.Data.HasRegularBattery)
            {
                hardwareStatus.IsCharging = (_adStat.Data.PowerPort == 0x02);
                hardwareStatus.PowerPercent = _adStat.Data.PowerRemainingPercent / 100.0;
                hardwareStatus.BatteryLowPercent = 0.15;
                hardwareStatus.BatteryDeadPercent = _adStat.Data.BatteryDeadPercent / 100.0;
            }
            else
            {
                // No battery reported: a zero remaining percentage with a positive first-port
                // voltage is treated as fully powered (1.0); otherwise the reported percentage is
                // scaled, e.g. 40 gives 0.40.
                if ((_adStat.Data.PowerRemainingPercent == 0) && (_adStat.Data.FirstPortVoltage > 0.0))
                {
                    hardwareStatus.PowerPercent = 1.0;
                }
                else
                {
                    hardwareStatus.PowerPercent = _adStat.Data.PowerRemainingPercent / 100.0;
                }
            }
            hardwareStatus.HighAccuracyEnabled = HighAccuracyEnabled;


            hardwareStatus.AntennaConnected = true;
            // Only the external-antenna flag is taken from RecStat1; the rest of the status comes
            // from ADStat and the held option state.
            hardwareStatus.ExternalAntenna = _recStat1.Data.UsingExternalAntenna;
            hardwareStatus.HighAccuracyEnabled = HighAccuracyEnabled;

            // PublishHardwareStatus may drop the status if nobody listens or it equals the last
            // one stored.
            PublishHardwareStatus(hardwareStatus);

            // Both halves are cleared even when the publish was skipped, so the next status needs
            // a fresh RecStat1 and ADStat pair.
            _recStat1 = null;
            _adStat = null;
        }

        /// <summary>
        /// Routes the RTK status record by its report type; report types not listed fall through
        /// the default and are ignored.
        /// </summary>
        private void Process(DCOLRTKStat dcolData)
        {
            var type = dcolData.Data.Type;
            switch(type)
            {
                case DCOLRTKStat.ReportType.ExtendedRTKRoverState:
                {
                    Process((DCOLRTKStat.ExtendedRTKRoverState)dcolData.Data);
                    break;
                }
                case DCOLRTKStat.ReportType.RTKErrorReport:
                {
                    Process((DCOLRTKStat.RTKErrorReport)dcolData.Data);
                    break;
                }
                case DCOLRTKStat.ReportType.RTXCoordinateData:
                {
                    Process((DCOLRTKStat.RTXCoordinateData)dcolData.Data);
                    break;
                }
                default:
                    break;
            }

        }

        private void Process(DCOLRTKStat.ExtendedRTKRoverState data)
        {

        }

        private void Process(DCOLRTKStat.RTKErrorReport data)
        {
            
        }

        /// <summary>
        /// Copies the RTX coordinate report (frame flag, epoch, tectonic plate and ECEF velocity
        /// components) into an ITRF epoch status and publishes it. The publish step drops it when
        /// unchanged.
        /// </summary>
        private void Process(DCOLRTKStat.RTXCoordinateData data)
        {
            var itrfEpoch = new RTCStatusITRFEpoch();
            itrfEpoch.FrameFlag = data.FrameFlag;
            itrfEpoch.Epoch = data.Epoch;
            itrfEpoch.TectonicPlate = data.TectonicPlate;
            itrfEpoch.VelocityX = data.ecefVelocityX;
            itrfEpoch.VelocityY = data.ecefVelocityY;
            itrfEpoch.VelocityZ = data.ecefVelocityZ;

            PublishITRFEpochStatus(itrfEpoch);
        }

        #endregion

        #region Receiver Dataset Processing - GSOF

        /// <summary>
        /// Routes a GSOF record by its GSOF ID to the typed handler; unlisted GSOF IDs are ignored.
        /// </summary>
        private void Process(GSOFReceivedDataBase gsofData)
        {
            switch (gsofData.GSOFID)
            {
                case GSOFReceivedDataID.PositionTime:
                {
                    Process((GSOFPositionTime)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionLLH:
                {
                    Process((GSOFPositionLLH)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionVelocity:
                {
                    Process((GSOFPositionVelocity)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionDOPInfo:
                {
                    Process((GSOFPositionDOPInfo)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionClockInfo:
                {
                    Process((GSOFPositionClockInfo)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionSigmas:
                {
                    Process((GSOFPositionSigmas)gsofData);
                    break;
                }
                case GSOFReceivedDataID.CurrentTime:
                {
                    Process((GSOFCurrentTime)gsofData);
                    break;
                }
                case GSOFReceivedDataID.AllSVDetailedInfo:
                {
                    Process((GSOFAllSVDetailedInfo)gsofData);
                    break;
                }
                case GSOFReceivedDataID.PositionTypeInfo:
                {
                    Process((GSOFPositionTypeInfo)gsofData);
                    break;
                }
                case GSOFReceivedDataID.AllSVDetailedInfoMP:
                {
                    Process((GSOFAllSVDetailedInfoMP)gsofData);
                    break;
                }
            }
        }

        /// <summary>
        /// The position time, LLH, velocity, DOP and clock handlers only store their record; a
        /// solution is built when the sigmas record arrives.
        /// </summary>
        private void Process(GSOFPositionTime gsofPositionTime)
        {
            PositionTime = gsofPositionTime;
        }

        private void Process(GSOFPositionLLH gsofPositionLLH)
        {
            PositionLLH = gsofPositionLLH;
        }

        private void Process(GSOFPositionVelocity gsofVelocity)
        {
            PositionVelocity = gsofVelocity;
        }

        private void Process(GSOFPositionDOPInfo gsofDOPInfo)
        {
            PositionDOPInfo = gsofDOPInfo;
        }

        private void Process(GSOFPositionClockInfo gsofClockInfo)
        {
            PositionClockInfo = gsofClockInfo;
        }

        /// <summary>
        /// The sigmas record is the trigger for building a GSOF position solution. It is stored
        /// first and then combined with the other held parts.
        /// </summary>
        private void Process(GSOFPositionSigmas gsofPositionSigmas)
        {
            PositionSigmas = gsofPositionSigmas;

            // All six other parts and a tracking state must be present. Until then the sigmas are
            // kept and nothing is published. The clock info is required here but no step below
            // reads it.
            if(PositionTime == null || PositionLLH == null || PositionVelocity == null || PositionDOPInfo == null ||
                PositionClockInfo == null || PositionTypeInfo == null || StateData.TrackingState == null)
                return;

            // Each step fills one part of the solution. The augmentation step reads PositionTime
            // flags as well as the type info, so every held part must stay valid for the whole
            // sequence.
            var positionSolution = new PositionSolution();

            ProcessGSOFPositionWeekTime(positionSolution);
            ProcessGSOFPositionSolutionMode(positionSolution);
            ProcessGSOFPosition(positionSolution);
            ProcessGSOFPositionVelocityHeading(positionSolution);
            ProcessGSOFPositionDOPInfo(positionSolution);
            ProcessGSOFPositionSatellites(positionSolution);
            ProcessGSOFPositionAugmentation(positionSolution);
            ProcessGSOFPositionSigmas(positionSolution);

            // The held parts are not reset, so each later sigmas record publishes again, using
            // whichever parts have been replaced since.
            PublishPositionSolution(positionSolution);
        }

        /// <summary>
        /// Builds the solution time from the GPS week and millisecond time of week; unlike the
        /// current-time path, no UTC offset is passed.
        /// </summary>
        private void ProcessGSOFPositionWeekTime(PositionSolution positionSolution)
        {
            positionSolution.WeekTime = new GPSDateTime(PositionTime.Data.Week, PositionTime.Data.TimeOfWeekMS);
        }

        /// <summary>
        /// Derives the mode from PositionFlags1 bits, starting from None. Later checks overwrite
        /// earlier ones, so the highest set bit wins. Example: flags 0x0D set bit 0 (no Old check),
        /// bit 2 (LatLon) and bit 3, ending at LatLonAlt.
        /// </summary>
        private void ProcessGSOFPositionSolutionMode(PositionSolution positionSolution)
        {
            positionSolution.SolutionMode = PositionSolutionModeType.None;
            byte positionFlags = PositionTime.Data.PositionFlags1;
            // Old is only chosen when bit 0 is clear and more than two SVs were used; with 2 or
            // fewer it stays None unless a later bit is set.
            if((positionFlags & 0x01) != 0x01)
            {
                if(PositionTime.Data.SVsUsed > 2)
                    positionSolution.SolutionMode = PositionSolutionModeType.Old;
            }

            if((positionFlags & 0x02) == 0x02)
                positionSolution.SolutionMode = PositionSolutionModeType.ClockOnly;

            if((positionFlags & 0x04) == 0x04)
                positionSolution.SolutionMode = PositionSolutionModeType.LatLon;

            if((positionFlags & 0x08) == 0x08)
                positionSolution.SolutionMode = PositionSolutionModeType.LatLonAlt;
        }

        /// <summary>
        /// Builds the position from the LLH record's latitude, longitude and height above the
        /// ellipsoid, passing true as the last Position3D argument.
        /// </summary>
        private void ProcessGSOFPosition(PositionSolution positionSolution)
        {
            var latitude = PositionLLH.Data.Latitude;
            var longitude = PositionLLH.Data.Longitude;
            var ellipsoidHeight = PositionLLH.Data.AltitudeHAE;
            positionSolution.Position = new Position3D(latitude, longitude, ellipsoidHeight, true);
        }

        /// <summary>
        /// Horizontal and vertical speed become the 2D velocity; the heading is built from the
        /// single velocity heading value, passed for both Heading arguments.
        /// </summary>
        private void ProcessGSOFPositionVelocityHeading(PositionSolution positionSolution)
        {
            positionSolution.Velocity2D = new Axis2D(PositionVelocity.Data.HorizontalVelocity, PositionVelocity.Data.VerticalVelocity);
            positionSolution.Heading = new Heading(PositionVelocity.Data.Heading, PositionVelocity.Data.Heading);
        }

        /// <summary>
        /// Copies PDOP, HDOP, VDOP and TDOP from the DOP record without scaling.
        /// </summary>
        private void ProcessGSOFPositionDOPInfo(PositionSolution positionSolution)
        {
            positionSolution.DOPInfo = new DOPInfo();
            positionSolution.DOPInfo.PDOP = PositionDOPInfo.Data.PDOP;
            positionSolution.DOPInfo.HDOP = PositionDOPInfo.Data.HDOP;
            positionSolution.DOPInfo.VDOP = PositionDOPInfo.Data.VDOP;
            positionSolution.DOPInfo.TDOP = PositionDOPInfo.Data.TDOP;
        }

        /// <summary>
        /// The used-satellite list comes from the last published tracking state, not from the GSOF
        /// position records, so it reflects whichever satellite report arrived most recently.
        /// </summary>
        private void ProcessGSOFPositionSatellites(PositionSolution positionSolution)
        {
            var list = new List<SVID>();

            // Only satellites marked IsUsed are listed; an empty tracking state, such as the one
            // published at boot, gives an empty array.
            foreach (SatelliteDetails details in StateData.TrackingState)
            {
                if (details.IsUsed)
                    list.Add(details.ID);
            }

            positionSolution.Satellites = list.ToArray();
        }

        /// <summary>
        /// Maps the GSOF fix type to an Augmentation built from solution, engine, source,
        /// occupation, frequency and RTX type. RTK fixes also read PositionTime flags, and OmniSTAR
        /// fixes go to their own mapping.
        /// </summary>
        private void ProcessGSOFPositionAugmentation(PositionSolution positionSolution)
        {
            // The raw byte is cast to the enum without a range check; a value not named in any
            // case sets no augmentation.
            var positionFixType = (GSOFPositionTypeInfo.PositionFixType)PositionTypeInfo.Data.PositionFixType;
            switch (positionFixType)
            {
                case GSOFPositionTypeInfo.PositionFixType.None:
                case GSOFPositionTypeInfo.PositionFixType.Autonomous:
                case GSOFPositionTypeInfo.PositionFixType.AutonomousProp:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.Autonomous, Augmentation.EngineType.Autonomous, Augmentation.SourceType.NoSource, Augmentation.OccupationType.None, Augmentation.FrequencyType.L1, RTXType.None);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.DGNSS:
                case GSOFPositionTypeInfo.PositionFixType.DGNSSProp:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS, Augmentation.EngineType.Autonomous, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.Free, RTXType.None);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.SBAS:
                case GSOFPositionTypeInfo.PositionFixType.SBASProp:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS, Augmentation.EngineType.SBAS, Augmentation.SourceType.Internet, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.Free, RTXType.None);
                    break;
                }
                // Float and fixed RTK share the same route and differ only in the solution type
                // passed on. Bit 0x20 of PositionFlags2 picks the wide-area variant over the
                // normal one.
                case GSOFPositionTypeInfo.PositionFixType.RTKFloatSync:
                case GSOFPositionTypeInfo.PositionFixType.RTKFloatProp:
                case GSOFPositionTypeInfo.PositionFixType.LocationRTK:
                {
                    var positionTime = PositionTime.Data;
                    var widePositionFlag2 = (positionTime.PositionFlags2 & 0x20) == 0x20;
                    if (widePositionFlag2)
                        ProcessGSOFPositionAugmentationWARTK(positionSolution, Augmentation.SolutionType.CarrierFloat);
                    else
                        ProcessGSOFPositionAugmentationRTK(positionSolution, Augmentation.SolutionType.CarrierFloat);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.RTKFixedSync:
                case GSOFPositionTypeInfo.PositionFixType.RTKFixedProp:
                {
                    var positionTime = PositionTime.Data;
                    var widePositionFlag2 = (positionTime.PositionFlags2 & 0x20) == 0x20;
                    if (widePositionFlag2)
                        ProcessGSOFPositionAugmentationWARTK(positionSolution, Augmentation.SolutionType.CarrierFixed);
                    else
                        ProcessGSOFPositionAugmentationRTK(positionSolution, Augmentation.SolutionType.CarrierFixed);
                    break;
                }
                // Each OmniSTAR fix type is passed through so the helper can pick solution and
                // frequency per service.
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HP:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_XP:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_VBS:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HPXP:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G2:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_MS:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_L1Only:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G3:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G4:
                {
                    ProcessGSOFPositionAugmentationOmniSTAR(positionSolution, positionFixType);
                    break;
                }
                // Each RTX fix type maps to a fixed augmentation; only the solution type,
                // frequency and RTX type differ between them.
                case GSOFPositionTypeInfo.PositionFixType.RTXStdSync:
                case GSOFPositionTypeInfo.PositionFixType.RTXStdProp:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.Standard);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.RTXLiteProp:
                case GSOFPositionTypeInfo.PositionFixType.RTXLiteSync:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.Lite);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.RTXLiteL1Prop:
                case GSOFPositionTypeInfo.PositionFixType.RTXLiteL1Sync:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.LiteL1);
                    break;
                }
                // Code-only RTX maps to a DGPS solution on L1, unlike the other RTX types, which
                // use MeSolution.
                case GSOFPositionTypeInfo.PositionFixType.RTXCode:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.Stinger);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.RTXFastSync:
                case GSOFPositionTypeInfo.PositionFixType.RTXFastProp:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.RAIN);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.BeaconDGPS:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HPG2:
                case GSOFPositionTypeInfo.PositionFixType.INS_Autonomous:
                case GSOFPositionTypeInfo.PositionFixType.INS_SBAS:
                case GSOFPositionTypeInfo.PositionFixType.INS_DGNSS:
                case GSOFPositionTypeInfo.PositionFixType.INS_RTXCode:
                case GSOFPositionTypeInfo.PositionFixType.INS_RTXStd:
                case GSOFPositionTypeInfo.PositionFixType.INS_OmniSTAR_Precise:
                case GSOFPositionTypeInfo.PositionFixType.INS_RTK:
                case GSOFPositionTypeInfo.PositionFixType.INS_DeadReckoning:
                case GSOFPositionTypeInfo.PositionFixType.xFill:
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Normal RTK on the Dual engine. Bit 0x10 of PositionFlags2 selects Static occupation,
        /// otherwise Continuous. Example: PositionFlags2 0x10 gives Static, 0x00 gives Continuous;
        /// 0x30 never gets here because the wide-area route takes it.
        /// </summary>
        private void ProcessGSOFPositionAugmentationRTK(GNSS.ReceivedData.PositionSolution positionSolution, Augmentation.SolutionType solutionType)
        {
            var positionTime = PositionTime.Data;
            var narrowPositionFlag2 = (positionTime.PositionFlags2 & 0x10) == 0x10;
            if (narrowPositionFlag2)
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.Dual, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Static, Augmentation.FrequencyType.Free, RTXType.None);
            else
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.Dual, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Continuous, Augmentation.FrequencyType.Free, RTXType.None);
        }

        /// <summary>
        /// Wide-area counterpart of the RTK mapping: same 0x10 test for Static or Continuous, but
        /// with the WideArea engine.
        /// </summary>
        private void ProcessGSOFPositionAugmentationWARTK(GNSS.ReceivedData.PositionSolution positionSolution, Augmentation.SolutionType solutionType)
        {
            var positionTime = PositionTime.Data;
            var narrowPositionFlag2 = (positionTime.PositionFlags2 & 0x10) == 0x10;
            if (narrowPositionFlag2)
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.WideArea, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Static, Augmentation.FrequencyType.Free, RTXType.None);
            else
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.WideArea, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Continuous, Augmentation.FrequencyType.Free, RTXType.None);
        }

        /// <summary>
        /// Chooses solution type and frequency per OmniSTAR service. Every branch uses the OmniSTAR
        /// engine, CSI source and Spot occupation.
        /// </summary>
        private void ProcessGSOFPositionAugmentationOmniSTAR(GNSS.ReceivedData.PositionSolution positionSolution, GSOFPositionTypeInfo.PositionFixType positionFixType)
        {
            switch (positionFixType)
            {
                // VBS and L1-only give DGPS on L1, the only single-frequency OmniSTAR case here.
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_VBS:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_L1Only:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS, Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.None);
                    break;
                }
                // HP, HPXP and the G2, G3, G4 group map alike (WideLaneFloat, L1L2); XP alone maps
                // to MeSolution. A fix type with no case here, such as OmniSTAR_MS, sets no
                // augmentation.
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HP:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HPXP:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.WideLaneFloat, Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_XP:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_HPG2:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G2:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G3:
                case GSOFPositionTypeInfo.PositionFixType.OmniSTAR_G4:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.WideLaneFloat, Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
            }
        }

        /// <summary>
        /// North, east and up sigmas are copied unscaled into QAQCInfo in that order; the raw path
        /// scales its sigmas instead.
        /// </summary>
        private void ProcessGSOFPositionSigmas(PositionSolution positionSolution)
        {
            var sigmaNorth = PositionSigmas.Data.SigmaNorth;
            var sigmaEast = PositionSigmas.Data.SigmaEast;
            var sigmaHeight = PositionSigmas.Data.SigmaUp;
            positionSolution.QAQCInfo = new Axis3D(sigmaNorth, sigmaEast, sigmaHeight);
        }

        /// <summary>
        /// Turns the GSOF current-time record into a published WeekTime that includes the UTC
        /// offset. The raw position path later reuses that offset from StateData.
        /// </summary>
        private void Process(GSOFCurrentTime gsofCurrentTime)
        {
            // A week number of zero is taken as no valid time yet, so the record is logged and
            // dropped and StateData.WeekTime is left as it was.
            if (gsofCurrentTime.Data.Week == 0)
            {
                Log.Instance(this).Debug("Week number is zero, discarding.");
                return;
            }
            var gpsTime = new GPSDateTime(gsofCurrentTime.Data.Week, gsofCurrentTime.Data.TimeOfWeekMS, gsofCurrentTime.Data.UTCOffsetSecs);
            var weekTime = new WeekTime(gpsTime);

            PublishWeekTime(weekTime);
        }

        /// <summary>
        /// Builds a full tracking state from a single-page satellite report. It publishes the
        /// tracking state, then an SBAS status listing the SBAS satellites ordered by L1 SNR, or a
        /// cleared status when the previous one had satellites.
        /// </summary>
        private void Process(GSOFAllSVDetailedInfo gsofAllSVDetailedInfo)
        {
            var trackingState = new TrackingState();
            SatelliteDetails details = null;
            bool isUsed = false;
            SVBandDetails detailsBand = null;
            List<SatelliteDetails> sbasSVs = null;
            // Each entry is handled inside its own try block; an entry that throws is logged and
            // left out, and the rest of the report is still processed.
            foreach (GSOFAllSVDetailedInfo.SVEntry satellite in gsofAllSVDetailedInfo.Data)
            {
                try
                {
                    // The GSOF system code is converted to a GNSS system before the SVID is built;
                    // this conversion runs inside the try, so a failure here skips the satellite.
                    details = new SatelliteDetails(new SVID(satellite.PRN, DCOLConstants.ToGNSSSystem((DCOLConstants.GSOFSystemType)satellite.System)));
                    // Elevation and azimuth arrive in degrees and are stored in radians, e.g. 30
                    // degrees gives about 0.5236.
                    details.Elevation = (satellite.Elevation * (Math.PI / 180));
                    details.Azimuth = (satellite.Azimuth * (Math.PI / 180));
                    // Bit 0x40 of Flags1 marks a satellite used in the solution; the GSOF position
                    // path later lists only these.
                    isUsed = (satellite.Flags1 & 0x40) == 0x40;
                    details.IsUsed = isUsed;
                    // The three SNR slots map to different band names per system. A system with no
                    // case here, or a satellite with all SNRs zero, gets no band entries but is
                    // still added to the tracking state.
                    switch (details.ID.System)
                    {
                        case GNSSType.GPS:
                        case GNSSType.SBAS:
                        case GNSSType.QZSS:
                        {
                            // A zero SNR means the band is not tracked, so no band entry is made.
                            if (satellite.SNRL1x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                // SNR values arrive multiplied by four, e.g. 180 gives 45.0.
                                detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                detailsBand.IsTracking = true;
                                // Flags1 bit 0x10 marks L1 tracked at the base and bit 0x20 marks
                                // L2; the third band has no base flag in this report.
                                if ((satellite.Flags1 & 0x10) == 0x10)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.L1, detailsBand);
                            }
                            // Same pattern for the second band: any non-zero SNR creates an entry,
                            // scaled by four, with the base flag from Flags1 bit 0x20.
                            if (satellite.SNRL2x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x20) == 0x20)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.L2, detailsBand);
                            }
                            // The third SNR slot is stored as L5 for GPS, SBAS and QZSS; other
                            // systems use their own name for it below.
                            if (satellite.SNRL5x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                detailsBand.IsTracking = true;
                                details.SetBand(SVBandType.L5, detailsBand);
                            }
                            break;
                        }
                        // GLONASS uses the G1, G2 and G3 band names for the three slots.
                        case GNSSType.GLONASS:
                        {
                            if (satellite.SNRL1x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x10) == 0x10)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.G1, detailsBand);
                            }
                            if (satellite.SNRL2x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x20) == 0x20)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.G2, detailsBand);
                            }
                            if (satellite.SNRL5x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                detailsBand.IsTracking = true;
                                details.SetBand(SVBandType.G3, detailsBand);
                            }
                            break;
                        }
                        // Galileo puts the third slot under E5A in this single-page report; the
                        // multi-page handler chooses E5A or E5B from Flags2.
                        case GNSSType.Galileo:
                        {
                            if (satellite.SNRL1x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x10) == 0x10)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.E1, detailsBand);
                            }
                            if (satellite.SNRL2x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x20) == 0x20)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.E5AB, detailsBand);
                            }
                            if (satellite.SNRL5x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                detailsBand.IsTracking = true;
                                details.SetBand(SVBandType.E5A, detailsBand);
                            }
                            break;
                        }
                        // BeiDou uses B1, B2 and B3 for the three slots.
                        case GNSSType.BeiDou:
                        {
                            if (satellite.SNRL1x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x10) == 0x10)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.B1, detailsBand);
                            }
                            if (satellite.SNRL2x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                detailsBand.IsTracking = true;
                                if ((satellite.Flags1 & 0x20) == 0x20)
                                    detailsBand.IsTrackingAtBase = true;
                                details.SetBand(SVBandType.B2, detailsBand);
                            }
                            if (satellite.SNRL5x4 != 0)
                            {
                                detailsBand = new SVBandDetails();
                                detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                detailsBand.IsTracking = true;
                                details.SetBand(SVBandType.B3, detailsBand);
                            }
                            break;
                        }
                    }

                    // The satellite is added to the tracking state before the SBAS check, so an
                    // SBAS satellite appears in both the tracking state and the SBAS list.
                    trackingState.SetDetails(details);

                    // Satellites that SVID.IsSBASID accepts become SBAS candidates. QZSS ones
                    // count only when Flags2 bit 0x04 is set; any other accepted system always
                    // counts.
                    if (SVID.IsSBASID(details.ID))
                    {
                        if ((details.ID.System != GNSSType.QZSS) ||
                            ((details.ID.System == GNSSType.QZSS) && ((satellite.Flags2 & 0x04) == 0x04)))
                        {
                            if (sbasSVs == null)
                                sbasSVs = new List<SatelliteDetails>();

                            sbasSVs.Add(details);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Instance(this).Error(e.Message, e);
                }
            }
            // The tracking state is published before the SBAS status, so subscribers see the new
            // satellites first.
            PublishTrackingState(trackingState);

            if (sbasSVs != null)
            {
                // SBAS satellites are ordered by descending L1 SNR, so the strongest signal is
                // first. The sort reads each one's L1 band entry, which exists only when its first
                // SNR was non-zero.
                PublishSBASStatus(new RTCStatusSBAS(sbasSVs.OrderByDescending(snr => snr.Bands[SVBandType.L1].SNR).ToArray()));
            }
            else
            {
                // With no SBAS satellites in this report, a cleared status (null list) is sent
                // only if the last stored SBAS status still had satellites; otherwise nothing is
                // published.
                if ((StateData.SBASStatus != null) && (StateData.SBASStatus.Satellites != null) && (StateData.SBASStatus.Satellites.Count > 0))
                {
                    PublishSBASStatus(new RTCStatusSBAS(null));
                }
            }
        }

        /// <summary>
        /// Stores the position type record for the augmentation step and publishes an RTC status
        /// carrying only the correction age, once per record.
        /// </summary>
        private void Process(GSOFPositionTypeInfo gsofPositionTypeInfo)
        {
            PositionTypeInfo = gsofPositionTypeInfo;

            CorrectionAge = (int)gsofPositionTypeInfo.Data.CorrectionAge;
            
            var rtcStatus = new RTCStatus();

            rtcStatus.RTCAge = CorrectionAge;

            PublishRTCStatus(rtcStatus);
        }

        /// <summary>
        /// Collects the pages of a multi-page satellite report and publishes one tracking state and
        /// one SBAS status for the whole set. StateData is updated once per set, not once per page.
        /// </summary>
        private void Process(GSOFAllSVDetailedInfoMP gsofAllSVDetailedInfo)
        {
            int pageNumber, maxPageCount;
            var detailedSVData = gsofAllSVDetailedInfo.Data;

            // The page number is the high nibble of PageInfo and the page count its low three
            // bits. Example: PageInfo 0x23 is page 2 of 3. Pages 1, 2 and 3 in order buffer,
            // buffer, then publish on page 3; a 1-of-1 page publishes at once.
            pageNumber = detailedSVData.PageInfo >> 4;
            maxPageCount = gsofAllSVDetailedInfo.Data.PageInfo & 7;

            if (pageNumber > maxPageCount) return; // All pages received.

            if ((pageNumber > 1) && (_gsof48Entries == null)) return; // Received out of sequence.

            // Page 1 with no open buffer starts a new set, and pages 2..count are appended. The
            // set is published when its last page arrives, or when a page 1 arrives while a set is
            // still buffered. That page 1 then opens the next set.
            var startsNextSet = (pageNumber == 1) && (_gsof48Entries != null);
            // A page is added to the buffer when it opens a new set or continues one; a page 1
            // that arrives while a set is open is not added here and is replayed after the
            // publish.
            if (((pageNumber == 1) && (_gsof48Entries == null)) || ((pageNumber != 1) && (pageNumber <= maxPageCount)))
            {
                // The list's starting capacity is the page count from this page.
                if (_gsof48Entries == null) _gsof48Entries = new List<GSOFAllSVDetailedInfoMP>(maxPageCount);
                _gsof48Entries.Add(gsofAllSVDetailedInfo);
                // Returning here keeps the set open until its last page; a set whose last page
                // never arrives stays buffered until the next page 1 flushes it.
                if (pageNumber < maxPageCount) return;
            }

            // Every buffered page, in arrival order, feeds one new tracking state; SBAS satellites
            // from all pages are merged into one list.
            var trackingState = new TrackingState();
            List<SatelliteDetails> sbasSVs = null;
            foreach (GSOFAllSVDetailedInfoMP entry in _gsof48Entries)
            {
                List<SatelliteDetails> pageSBASSVs;
                ProcessGSOFAllSVDetailedInfoMPEntry(trackingState, entry, out pageSBASSVs);
                if (pageSBASSVs != null)
                {
                    if (sbasSVs == null) sbasSVs = new List<SatelliteDetails>();
                    sbasSVs.AddRange(pageSBASSVs);
                }
            }
            // Publishes the tracking state, then the SBAS status sorted by descending L1 SNR, or a
            // cleared status when the previous one had satellites and this set has none, as in the
            // single-page handler.
            PublishTrackingState(trackingState);
            if (sbasSVs != null)
            {
                PublishSBASStatus(new RTCStatusSBAS(sbasSVs.OrderByDescending(snr => snr.Bands[SVBandType.L1].SNR).ToArray()));
            }
            else if ((StateData.SBASStatus != null) && (StateData.SBASStatus.Satellites != null) && (StateData.SBASStatus.Satellites.Count > 0))
            {
                PublishSBASStatus(new RTCStatusSBAS(null));
            }

            // The buffer is dropped after publishing. A page 1 that triggered the publish then
            // opens the next set.
            _gsof48Entries.Clear();
            _gsof48Entries = null;
            // The replay runs with the buffer now null, so the page 1 takes the new-set branch and
            // starts buffering the next report.
            if (startsNextSet) Process(gsofAllSVDetailedInfo);
        }

        /// <summary>
        /// Adds one page's satellites to the shared tracking state and returns that page's SBAS
        /// satellites through the out list, or null if it has none. The per-satellite steps match
        /// the single-page handler except for the Galileo third band.
        /// </summary>
        private void ProcessGSOFAllSVDetailedInfoMPEntry(TrackingState trackingState, GSOFAllSVDetailedInfoMP gsofAllSVDetailedInfo, out List<SatelliteDetails> sbasSVs)
        {
            SatelliteDetails details = null;
            bool isUsed = false;
            SVBandDetails detailsBand = null;
            // The out list is set to null first, so the caller can test it even when the page has
            // no entries.
            sbasSVs = null;

            var detailedSVData = gsofAllSVDetailedInfo.Data;
            foreach (GSOFAllSVDetailedInfoMP.SVEntry satellite in detailedSVData.SVEntries)
            {
                try
                {
                    details = new SatelliteDetails(new SVID(satellite.PRN, DCOLConstants.ToGNSSSystem((DCOLConstants.GSOFSystemType)satellite.System)));
                    details.Elevation = (satellite.Elevation * (Math.PI / 180));
                    details.Azimuth = (satellite.Azimuth * (Math.PI / 180));
                    isUsed = (satellite.Flags1 & 0x40) == 0x40;
                    details.IsUsed = isUsed;
                    switch (details.ID.System)
                    {
                        case GNSSType.GPS:
                        case GNSSType.SBAS:
                        case GNSSType.QZSS:
                            {
                                if (satellite.SNRL1x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x10) == 0x10)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.L1, detailsBand);
                                }
                                if (satellite.SNRL2x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x20) == 0x20)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.L2, detailsBand);
                                }
                                if (satellite.SNRL5x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    details.SetBand(SVBandType.L5, detailsBand);
                                }
                                break;
                            }
                        case GNSSType.GLONASS:
                            {
                                if (satellite.SNRL1x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x10) == 0x10)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.G1, detailsBand);
                                }
                                if (satellite.SNRL2x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x20) == 0x20)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.G2, detailsBand);
                                }
                                if (satellite.SNRL5x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    details.SetBand(SVBandType.G3, detailsBand);
                                }
                                break;
                            }
                        case GNSSType.Galileo:
                            {
                                if (satellite.SNRL1x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x10) == 0x10)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.E1, detailsBand);
                                }
                                if (satellite.SNRL2x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x20) == 0x20)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.E5AB, detailsBand);
                                }
                                if (satellite.SNRL5x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    // On Galileo the third SNR goes to E5A when Flags2 bit 0x02 is
                                    // set, else to E5B when bit 0x04 is set. With neither bit set
                                    // the SNR is read but no band entry is made.
                                    if ((satellite.Flags2 & 0x02) == 0x02)
                                        details.SetBand(SVBandType.E5A, detailsBand);
                                    else if ((satellite.Flags2 & 0x04) == 0x04)
                                        details.SetBand(SVBandType.E5B, detailsBand);
                                }
                                break;
                            }
                        case GNSSType.BeiDou:
                            {
                                if (satellite.SNRL1x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL1x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x10) == 0x10)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.B1, detailsBand);
                                }
                                if (satellite.SNRL2x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL2x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    if ((satellite.Flags1 & 0x20) == 0x20)
                                        detailsBand.IsTrackingAtBase = true;
                                    details.SetBand(SVBandType.B2, detailsBand);
                                }
                                if (satellite.SNRL5x4 != 0)
                                {
                                    detailsBand = new SVBandDetails();
                                    detailsBand.SNR = satellite.SNRL5x4 / 4.0;
                                    detailsBand.IsTracking = true;
                                    details.SetBand(SVBandType.B3, detailsBand);
                                }
                                break;
                            }
                    }

                    trackingState.SetDetails(details);

                    if (SVID.IsSBASID(details.ID))
                    {
                        if ((details.ID.System != GNSSType.QZSS) ||
                            ((details.ID.System == GNSSType.QZSS) && ((satellite.Flags2 & 0x04) == 0x04)))
                        {
                            if (sbasSVs == null)
                                sbasSVs = new List<SatelliteDetails>();

                            sbasSVs.Add(details);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Instance(this).Error(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Second half of the hardware status pairing, mirroring the RecStat1 handler: a repeated
        /// ADStat replaces the held one and drops any RecStat1. Otherwise it is stored and the pair
        /// is published once a RecStat1 is held.
        /// </summary>
        private void Process(DCOLADStat dcolData)
        {
            if (_adStat != null)
            {
                _adStat = dcolData;
                _recStat1 = null;
                return;
            }
            _adStat = dcolData;
            if (_recStat1 == null) return;
            PublishHardwareStatusPair();
        }

        /// <summary>
        /// Routes option records by page ID; only pages 1 and 2 are handled, and other pages are
        /// ignored.
        /// </summary>
        private void Process(DCOLRetOpt dcolData)
        {
            switch (dcolData.Data.PageID)
            {
                case DCOLRetOpt.OptionPageID.Page1:
                {
                    Process((DCOLRetOpt.OptionPage1)(dcolData.Data));
                    break;
                }
                case DCOLRetOpt.OptionPageID.Page2:
                {
                    Process((DCOLRetOpt.OptionPage2)(dcolData.Data));
                    break;
                }
            }
        }

        private void Process(DCOLRetOpt.OptionPage1 optionPage1)
        {
            // High accuracy is enabled when bit 0x8000 of the first option block word is clear.
            // Example: 0x8001 gives false and 0x0001 gives true. The value reaches subscribers
            // only with the next hardware status pair.
            HighAccuracyEnabled = ((optionPage1.OptionBlockBits[0] & 0x8000) == 0x8000) ? false : true;
        }

        /// <summary>
        /// Builds a subscription record with start and end dates for each of six RTX types. Only
        /// those that differ from the entries stored in StateData are collected and published, so
        /// an unchanged option page raises no event.
        /// </summary>
        private void Process(DCOLRetOpt.OptionPage2 optionPage2)
        {
            // The differences dictionary only ever gets each RTX type once, since each block below
            // adds a distinct type.
            var differences = new Dictionary<RTXType, IRTCStatusRTXSubscription>();

            var details = new RTCStatusRTXSubscription();

            details.Type = RTXType.Stinger;
            details.StartDate = FromGPSDays(optionPage2.RTXStingerSubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXStingerSubEndDate);

            // A type is new when it has no stored entry, or when RTCStatusRTXSubscription.Equals
            // finds the stored entry different from the one just built.
            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                // The timestamp is set only after the comparison, so it has no part in deciding
                // whether the entry changed.
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            details = new RTCStatusRTXSubscription();

            details.Type = RTXType.xFill;
            details.StartDate = FromGPSDays(optionPage2.RTXxFillSubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXxFillSubEndDate);


            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            details = new RTCStatusRTXSubscription();

            details.Type = RTXType.RAIN;
            details.StartDate = FromGPSDays(optionPage2.RTXRAINSubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXRAINSubEndDate);

            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            details = new RTCStatusRTXSubscription();

            details.Type = RTXType.Standard;
            details.StartDate = FromGPSDays(optionPage2.RTXStdSubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXStdSubEndDate);

            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            details = new RTCStatusRTXSubscription();

            details.Type = RTXType.Lite;
            details.StartDate = FromGPSDays(optionPage2.RTXLiteSubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXLiteSubEndDate);

            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            details = new RTCStatusRTXSubscription();

            details.Type = RTXType.LiteL1;
            details.StartDate = FromGPSDays(optionPage2.RTXLiteL1SubStartDate);
            details.EndDate = FromGPSDays(optionPage2.RTXLiteL1SubEndDate);

            if (!StateData.RTXSubscriptionStatusEntries.ContainsKey(details.Type) ||
                !StateData.RTXSubscriptionStatusEntries[details.Type].Equals(details))
            {
                details.Timestamp = new Timestamp();
                differences.Add(details.Type, details);
            }

            // Nothing is published when all six entries match. StateData is updated only inside
            // PublishRTXSubscriptionStatus, which returns early when nobody listens, so without
            // subscribers every type keeps counting as changed.
            if (differences.Count > 0)
            {
                PublishRTXSubscriptionStatus(differences);
            }
        }

        /// <summary>
        /// Converts a day count from the GPS start into a calendar date. Values below 1 (zero or
        /// negative) mean no date and give null; any positive short fits the ushort the GPSDateTime
        /// constructor takes.
        /// </summary>
        private DateTime? FromGPSDays(short daysFromGPSStart)
        {
            if (daysFromGPSStart < 1) return null;
            var date = new GPSDateTime((ushort)daysFromGPSStart);
            return date.ToDateTime();
        }

        #endregion

        #region Receiver Dataset Processing - RAW

        /// <summary>
        /// Routes raw-data records by their raw ID; only realtime survey data and enhanced position
        /// are handled, and other IDs are ignored.
        /// </summary>
        private void Process(RawDataReceivedDataBase rawData)
        {
            switch(rawData.RawDataID)
            {
                case RawData.ReceivedData.RawDataReceivedDataID.RealtimeGNSSSurveyData:
                {
                    Process((RawDataRealtimeGNSSSurveyData)rawData);
                    break;
                }
                case RawData.ReceivedData.RawDataReceivedDataID.EnhancedPosition:
                {
                    Process((RawDataEnhancedPosition)rawData);
                    break;
                }
            }
        }

        private void Process(RawDataRealtimeGNSSSurveyData rawDataRealtimeGNSSSurveyData)
        {
            
        }

        /// <summary>
        /// Builds a position solution from one enhanced position record alone. Unlike the GSOF
        /// path, nothing is held between records, and the solution is published on every record.
        /// </summary>
        private void Process(RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            var positionSolution = new PositionSolution();

            // The steps are independent of one another except the heading step, which reads the
            // Velocity3D set earlier in the same step.
            ProcessRawDataPositionWeekTime(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionSolutionMode(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionPosVelHdg(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionDOPInfo(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionSatellites(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionAugmentation(positionSolution, rawDataEnhancedPosition);
            ProcessRawDataPositionSigmas(positionSolution, rawDataEnhancedPosition);
            
            PublishPositionSolution(positionSolution);
        }

        /// <summary>
        /// The time comes from the record header. The UTC offset comes from the last WeekTime
        /// published by the GSOF current-time path, or is 17 when none has been stored yet.
        /// </summary>
        private void ProcessRawDataPositionWeekTime(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            var utcOffset = (ushort)17;
            if (StateData.WeekTime != null)
                utcOffset = StateData.WeekTime.DateTime.UTCOffsetSecs;
            // Week and time of week are cast to ushort and uint before building the GPS time.
            positionSolution.WeekTime = new GPSDateTime((ushort)rawDataEnhancedPosition.Data.PositionHeader.Week, (uint)rawDataEnhancedPosition.Data.PositionHeader.TimeOfWeek, utcOffset);
        }

        /// <summary>
        /// Maps the header's solution mode value onto the shared mode enum, starting from None;
        /// values not listed leave it None.
        /// </summary>
        private void ProcessRawDataPositionSolutionMode(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            positionSolution.SolutionMode = PositionSolutionModeType.None;
            var positionMode = (RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues)rawDataEnhancedPosition.Data.PositionHeader.SolutionMode;
            switch (positionMode)
            {
                case RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues.Old:
                    // Old is used only when the record carries SV info with more than two entries;
                    // otherwise the mode stays None.
                    if ((rawDataEnhancedPosition.Data.SVInfo != null) && (rawDataEnhancedPosition.Data.SVInfo.Count > 2))
                        positionSolution.SolutionMode = PositionSolutionModeType.Old;
                    break;
                case RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues.ClockOnly:
                case RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues.OverdeterminedClockOnly:
                    positionSolution.SolutionMode = PositionSolutionModeType.ClockOnly;
                    break;
                case RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues.LatLonFixedAltAndClock:
                    positionSolution.SolutionMode = PositionSolutionModeType.LatLon;
                    break;
                case RawDataEnhancedPosition.PositionHeaderBlock.SolutionModeValues.LatLonAlt:
                    positionSolution.SolutionMode = PositionSolutionModeType.LatLonAlt;
                    break;
            }
        }

        /// <summary>
        /// Fixed-point fields are scaled to physical units: latitude by 2^40 and longitude by 2^39
        /// into degrees and then radians. Example: a raw latitude of 45 × 2^40 gives 45 degrees,
        /// about 0.7854 rad.
        /// </summary>
        private void ProcessRawDataPositionPosVelHdg(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            double latitudeRadians = rawDataEnhancedPosition.Data.Position.Latitude/(Math.Pow(2.0, 40))*(Math.PI/180);
            double longitudeRadians = rawDataEnhancedPosition.Data.Position.Longitude/(Math.Pow(2.0, 39))*(Math.PI/180);
            // Height is scaled by 2^12, e.g. a raw 409600 gives 100.0.
            double heightMeters = rawDataEnhancedPosition.Data.Position.Altitude/(Math.Pow(2.0, 12));
            positionSolution.Position = new Position3D(latitudeRadians, longitudeRadians, heightMeters, true);

            // Velocity components are scaled by 2^21, e.g. a raw 2097152 gives 1.0.
            double velNorthMeters = rawDataEnhancedPosition.Data.Position.VelocityNorth/(Math.Pow(2.0, 21));
            double velEastMeters = rawDataEnhancedPosition.Data.Position.VelocityEast/(Math.Pow(2.0, 21));
            double velUpMeters = rawDataEnhancedPosition.Data.Position.VelocityUp/(Math.Pow(2.0, 21));

            // The 2D velocity's first value is the horizontal speed from north and east: north 3
            // and east 4 give 5, with the up component kept as the second value.
            positionSolution.Velocity2D = new Axis2D(Math.Sqrt(velEastMeters * velEastMeters + velNorthMeters * velNorthMeters), velUpMeters);
            positionSolution.Velocity3D = new Axis3D(velNorthMeters, velEastMeters, velUpMeters);
            // Heading is computed from the 3D velocity. The second argument is the solution's
            // Heading as it stands at this point, since nothing earlier in this path sets it.
            positionSolution.Heading = GNSSAlgorithms.CalculateHeading(positionSolution.Velocity3D, positionSolution.Heading);
        }

        /// <summary>
        /// DOP fields are stored times sixteen, so each is divided by 16 and made non-negative.
        /// Example: a raw HDOP of 24 gives 1.5.
        /// </summary>
        private void ProcessRawDataPositionDOPInfo(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            positionSolution.DOPInfo = new DOPInfo();
            positionSolution.DOPInfo.HDOP = Math.Abs((rawDataEnhancedPosition.Data.Position.HDOP/16.0));
            positionSolution.DOPInfo.TDOP = Math.Abs((rawDataEnhancedPosition.Data.Position.TDOP/16.0));
            positionSolution.DOPInfo.VDOP = Math.Abs((rawDataEnhancedPosition.Data.Position.VDOP/16.0));
            // PDOP is not in the record and is rebuilt as the root of the squared VDOP and HDOP.
            // Example: HDOP 1.5 and VDOP 2.0 give 2.5.
            positionSolution.DOPInfo.PDOP = Math.Sqrt((Math.Pow(rawDataEnhancedPosition.Data.Position.VDOP / 16.0, 2.0)) + (Math.Pow(rawDataEnhancedPosition.Data.Position.HDOP / 16.0, 2.0)));
        }

        private void ProcessRawDataPositionSatellites(PositionSolution positionSolution,
            RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            // With no SV info the satellites list is left as the new solution holds it rather than
            // set to an empty array.
            if (rawDataEnhancedPosition.Data.SVInfo == null) return;
            var list = new List<SVID>();
            foreach (RawDataEnhancedPosition.SVBlock svBlock in rawDataEnhancedPosition.Data.SVInfo)
            {
                // Bit 0x02 of the first flag byte marks a satellite used in the fix. Its DCOL
                // system code, not the GSOF one, is converted to build the SVID.
                if ((svBlock.Flags[0] & 0x02) == 0x02)
                {
                    list.Add(new SVID(svBlock.ID, DCOLConstants.ToGNSSSystem((DCOLConstants.DCOLSystemType)svBlock.Type)));
                }
            }
            positionSolution.Satellites = list.ToArray();
        }

        /// <summary>
        /// Maps the header's augmentation type to an Augmentation, using the processing type to
        /// choose frequency for RTK and service details for OmniSTAR.
        /// </summary>
        private void ProcessRawDataPositionAugmentation(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            // Both header bytes are cast to their enums without a range check; an unnamed
            // augmentation value takes the default branch.
            var processingType = (RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues) rawDataEnhancedPosition.Data.PositionHeader.ProcessingType;
            var augmentationType = (RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues)rawDataEnhancedPosition.Data.PositionHeader.AugmentationType;
            switch (augmentationType)
            {
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.Autonomous:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.Autonomous_KF:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.Autonomous,
                        Augmentation.EngineType.Autonomous, Augmentation.SourceType.NoSource,
                        Augmentation.OccupationType.None, Augmentation.FrequencyType.None, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.ConventionalDGPS:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.ConventionalDGPS_KF:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS,
                        Augmentation.EngineType.Autonomous, Augmentation.SourceType.NTRIP,
                        Augmentation.OccupationType.Spot, Augmentation.FrequencyType.Free, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.SBAS:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.CDGPS:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.SBAS_KF:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.CDGPS_KF:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.SBASPlus_KF:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.SBASPlus_CDGPS_KF:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS,
                        Augmentation.EngineType.SBAS, Augmentation.SourceType.Internet,
                        Augmentation.OccupationType.Spot, Augmentation.FrequencyType.Free, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTKFloat:
                {
                    ProcessRawDataPositionAugmentationRTK(positionSolution, processingType, Augmentation.SolutionType.CarrierFloat);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTKFixed:
                {
                    ProcessRawDataPositionAugmentationRTK(positionSolution, processingType, Augmentation.SolutionType.CarrierFixed);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.WideAreaRTKFloat:
                {
                    ProcessRawDataPositionAugmentationWARTK(positionSolution, processingType, Augmentation.SolutionType.CarrierFloat);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.WideAreaRTKFixed:
                {
                    ProcessRawDataPositionAugmentationWARTK(positionSolution, processingType, Augmentation.SolutionType.CarrierFixed);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.OmniSTAR:
                {
                    ProcessRawDataPositionAugmentationOmniSTAR(positionSolution, processingType);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTXStd:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.Standard);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTXLite:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.Lite);
                    break;
                }
                // Terralite XPS hybrid fixes are logged and reported as an autonomous solution.
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.Terralite_XPS_Hybrid_Coarse:
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.Terralite_XPS_Hybrid_Fine:
                {
                    Log.Instance(this).Debug("Terralite XPS Hybrid is not supported");
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.Autonomous, Augmentation.EngineType.Autonomous, Augmentation.SourceType.NoSource, Augmentation.OccupationType.None, Augmentation.FrequencyType.None, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTXCode:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.Stinger);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTXFast:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.RAIN);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.AugmentationValues.RTXLiteL1:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution, Augmentation.EngineType.RTK, Augmentation.SourceType.CMR, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.LiteL1);
                    break;
                }
                // Any augmentation value not listed is reported as an autonomous solution with no
                // source and no frequency.
                default:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.Autonomous, Augmentation.EngineType.Autonomous, Augmentation.SourceType.NoSource, Augmentation.OccupationType.None, Augmentation.FrequencyType.None, RTXType.None);
                    break;
                }
            }
        }

        /// <summary>
        /// Normal RTK on the Dual engine with Spot occupation. The processing type picks the
        /// frequency: L1Only gives L1, L2Only gives L2, and any other value gives L1L2.
        /// </summary>
        private void ProcessRawDataPositionAugmentationRTK(PositionSolution positionSolution, RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues processingType, Augmentation.SolutionType solutionType)
        {
            if (processingType == RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL1Only)
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.Dual, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.None);
            }
            else if (processingType == RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL2Only)
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.Dual, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L2, RTXType.None);
            }
            else
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.Dual, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
            }
        }

        /// <summary>
        /// Wide-area counterpart of the raw RTK mapping: same frequency choice from the processing
        /// type, with the WideArea engine.
        /// </summary>
        private void ProcessRawDataPositionAugmentationWARTK(PositionSolution positionSolution, RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues processingType, Augmentation.SolutionType solutionType)
        {
            if (processingType == RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL1Only)
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.WideArea, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1, RTXType.None);
            }
            else if (processingType == RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL2Only)
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.WideArea, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L2, RTXType.None);
            }
            else
            {
                positionSolution.Augmentation = new Augmentation(solutionType, Augmentation.EngineType.WideArea, Augmentation.SourceType.NTRIP, Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
            }
        }

        /// <summary>
        /// For OmniSTAR the processing type stands in for the service: VBS-style values give DGPS
        /// on L1, IonoFree gives MeSolution, and the others listed give WideLaneFloat on L1L2.
        /// Unlisted values set no augmentation.
        /// </summary>
        private void ProcessRawDataPositionAugmentationOmniSTAR(PositionSolution positionSolution,
            RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues processingType)
        {
            switch (processingType)
            {
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKMinError:
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.OmniSTAR_VBS_Kalman:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.DGPS,
                        Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI, Augmentation.OccupationType.Spot,
                        Augmentation.FrequencyType.L1, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL1Only:
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKNarrowLane:
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKL2Only:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.WideLaneFloat,
                        Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI,
                        Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKIonoFree:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.MeSolution,
                        Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI,
                        Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.RTKWideLane:
                case RawDataEnhancedPosition.PositionHeaderBlock.PositionProcessingValues.OmniSTAR_G2:
                {
                    positionSolution.Augmentation = new Augmentation(Augmentation.SolutionType.WideLaneFloat,
                        Augmentation.EngineType.OmniSTAR, Augmentation.SourceType.CSI,
                        Augmentation.OccupationType.Spot, Augmentation.FrequencyType.L1L2, RTXType.None);
                    break;
                }
            }
        }

        /// <summary>
        /// Sigmas are scaled by 2^11, e.g. a raw 2048 gives 1.0; the order is north, east, up, as
        /// in the GSOF path.
        /// </summary>
        private void ProcessRawDataPositionSigmas(PositionSolution positionSolution, RawDataEnhancedPosition rawDataEnhancedPosition)
        {
            double sigmaNorthMeters = rawDataEnhancedPosition.Data.Position.SigmaNorth / (Math.Pow(2.0, 11));
            double sigmaEastMeters = rawDataEnhancedPosition.Data.Position.SigmaEast / (Math.Pow(2.0, 11));
            double sigmaHeightMeters = rawDataEnhancedPosition.Data.Position.SigmaUp / (Math.Pow(2.0, 11));
            positionSolution.QAQCInfo = new Axis3D(sigmaNorthMeters, sigmaEastMeters, sigmaHeightMeters);
        }


        #endregion

        #region Receiver Dataset Processing - Display OmniSTAR

        /// <summary>
        /// Routes OmniSTAR replies by request type. Config replies update the held service mode and
        /// status replies publish a status; current-SV replies and unlisted types are ignored.
        /// </summary>
        private void Process(DCOLOmniSTARStatus receivedData)
        {
            switch (receivedData.Data.Type)
            {
                case DCOLOmniSTARStatus.RequestIDType.GetConfig:
                {
                    Process((DCOLOmniSTARStatus.ConfigData)receivedData.Data);
                    break;
                }
                case DCOLOmniSTARStatus.RequestIDType.GetStatus:
                {
                    Process((DCOLOmniSTARStatus.StatusData)receivedData.Data);
                    break;
                }
                case DCOLOmniSTARStatus.RequestIDType.GetCurrentSVID:
                {
                    break;
                }
            }
        }

        private void Process(DCOLOmniSTARStatus.ConfigData data)
        {
            // The mode starts as Off, so a config mode with no matching case leaves the service
            // reported as Off.
            OmniSTARConfigMode = OmniSTARServiceType.Off;
            switch ((DCOLOmniSTARStatus.ConfigData.ConfigModeType)data.ConfigMode)
            {
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.AutoTrack:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.AutoTrack;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.HPOnly:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.HP;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.XPOnly:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.XP;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.VBSOnly:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.VBS;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.G2Only:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.G2;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.HPG2Only:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.HPG2;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.HPXPOnly:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.HPXP;
                    break;
                }
                case DCOLOmniSTARStatus.ConfigData.ConfigModeType.RTX:
                {
                    OmniSTARConfigMode = OmniSTARServiceType.RTX;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds an OmniSTAR status from the status reply and the last config mode, then publishes
        /// it; the stored mode is not changed here.
        /// </summary>
        private void Process(DCOLOmniSTARStatus.StatusData data)
        {
            var status = new RTCStatusOmniSTAR();

            status.Service = OmniSTARConfigMode;
            status.Status = OmniSTARStatusType.None;
            status.SVID = data.SelectedSV;

            // Receiver states collapse to three values: Off, Searching for the test, search and
            // verify stages, and Acquired for full tracking. Any other value stays None.
            switch ((DCOLOmniSTARStatus.StatusData.StatusType)data.Status)
            {
                case DCOLOmniSTARStatus.StatusData.StatusType.Off:
                {
                    status.Status = OmniSTARStatusType.Off;
                    break;
                }
                case DCOLOmniSTARStatus.StatusData.StatusType.FFTTestModeInit:
                case DCOLOmniSTARStatus.StatusData.StatusType.FFTTestModeRunning:
                case DCOLOmniSTARStatus.StatusData.StatusType.SearchInit:
                case DCOLOmniSTARStatus.StatusData.StatusType.SearchRunning:
                case DCOLOmniSTARStatus.StatusData.StatusType.FoundTrackInit:
                case DCOLOmniSTARStatus.StatusData.StatusType.FoundVerify:
                {
                    status.Status = OmniSTARStatusType.Searching;
                    break;
                }
                case DCOLOmniSTARStatus.StatusData.StatusType.FullTracking:
                {
                    status.Status = OmniSTARStatusType.Acquired;
                    break;
                }
            }

            status.FrequencyHz = data.FrequencyHZ;
            // SNR arrives multiplied by four, e.g. 48 gives 12.0; frequency, bit rate and error
            // rate are copied unscaled.
            status.SNR = data.SNR / 4.0;
            status.DataRate = data.BitRate;
            status.ErrorRate = data.ErrorBitRate;

            PublishOmniSTARStatus(status);
        }

        #endregion

        #endregion

        #region Publish

        /// <summary>
        /// Publishes only when someone listens and the status differs from the one stored.
        /// StateData is updated only when the event is actually raised.
        /// </summary>
        private void PublishHardwareStatus(IHardwareStatus hardwareStatus)
        {
            if(_hardwareStatusEvent == null) return;

            // The timestamp is set before the Equals check against the stored status.
            hardwareStatus.Timestamp = new Timestamp();

            if (StateData.HardwareStatus != null && StateData.HardwareStatus.Equals(hardwareStatus))
                return;

            StateData.HardwareStatus = hardwareStatus;
            ProtectedEventHandlerHelper.Publish(_hardwareStatusEvent, hardwareStatus);

            // Percent values are logged with the P format, so 0.87 appears as 87%.
            Log.Instance(this).DebugFormat("[PublishHardwareStatus] External Antenna: {0}, Battery/Power Level: {1:P}, Battery Low Level: {2:P}, Battery Dead Level: {3:P}, Charging: {4}, HighAccuracyEnabled: {5}",
                (hardwareStatus.ExternalAntenna ? "Yes" : "No"), hardwareStatus.PowerPercent, hardwareStatus.BatteryLowPercent, hardwareStatus.BatteryDeadPercent, (hardwareStatus.IsCharging ? "Yes" : "No"), (hardwareStatus.HighAccuracyEnabled ? "Yes" : "No"));
        }

        /// <summary>
        /// Always stores the WeekTime in StateData and raises the event, with no change check. The
        /// raw position path reads this value back for its UTC offset.
        /// </summary>
        private void PublishWeekTime(IWeekTime weekTime)
        {
            weekTime.Timestamp = new Timestamp();
            StateData.WeekTime = weekTime;
            ProtectedEventHandlerHelper.Publish(_weekTimeReceivedEvent, weekTime);
        }

        /// <summary>
        /// Always replaces StateData.TrackingState. The GSOF position path lists used satellites
        /// from it, and its non-null value is what allows GSOF solutions to be built.
        /// </summary>
        private void PublishTrackingState(ITrackingState trackingState)
        {
            trackingState.Timestamp = new Timestamp();
            StateData.TrackingState = trackingState;
            ProtectedEventHandlerHelper.Publish(_trackingStateReceivedEvent, StateData.TrackingState);
        }

        /// <summary>
        /// Stores and raises every solution with no change check, then logs week, time, position,
        /// CEA and the augmentation's solution type. The log line reads the solution's WeekTime,
        /// Position and Augmentation.
        /// </summary>
        private void PublishPositionSolution(IPositionSolution positionSolution)
        {
            positionSolution.Timestamp = new Timestamp();
            StateData.PositionSolution = positionSolution;

            ProtectedEventHandlerHelper.Publish(_positionSolutionReceivedEvent, StateData.PositionSolution);

            Log.Instance(this).DebugFormat("[PublishPositionSolution] Week: {0}, TOW: {1}, TimeMS: {2}, Lat: {3}, Lon: {4}, Alt: {5}, HCEA: {6}, VCEA: {7}, Correction Type: {8}",
                positionSolution.WeekTime.Week, positionSolution.WeekTime.TimeOfWeekMS, positionSolution.WeekTime.TimeMS, positionSolution.Position.Latitude,
                positionSolution.Position.Longitude, positionSolution.Position.Altitude, positionSolution.CEA.Horizontal, positionSolution.CEA.Vertical,
                positionSolution.Augmentation.Solution.ToString());
        }

        /// <summary>
        /// Stores and raises every RTC status with no change check; the GSOF path calls this once
        /// per position type record.
        /// </summary>
        private void PublishRTCStatus(IRTCStatus rtcStatus)
        {
            rtcStatus.Timestamp = new Timestamp();

            StateData.RTCStatus = rtcStatus;

            ProtectedEventHandlerHelper.Publish(_rtcStatusReceivedEvent, StateData.RTCStatus);
        }

        /// <summary>
        /// Stores and raises each OmniSTAR status unconditionally.
        /// </summary>
        private void PublishOmniSTARStatus(IRTCStatusOmniSTAR omniSTARStatus)
        {
            omniSTARStatus.Timestamp = new Timestamp();

            StateData.OmniSTARStatus = omniSTARStatus;

            ProtectedEventHandlerHelper.Publish(_omniSTARStatusReceivedEvent, StateData.OmniSTARStatus);
        }

        /// <summary>
        /// Stores and raises each SBAS status. The stored value is read back to decide whether a
        /// later report with no SBAS satellites needs a cleared status.
        /// </summary>
        private void PublishSBASStatus(IRTCStatusSBAS sbasStatus)
        {
            sbasStatus.Timestamp = new Timestamp();

            StateData.SBASStatus = sbasStatus;

            ProtectedEventHandlerHelper.Publish(_sbasStatusReceivedEvent, StateData.SBASStatus);
        }

        /// <summary>
        /// Like the hardware status publish, this returns early without subscribers and skips a
        /// status equal to the stored one, so repeated RTX coordinate reports raise the event only
        /// when the content changes.
        /// </summary>
        private void PublishITRFEpochStatus(IRTCStatusITRFEpoch itrfEpochStatus)
        {
            if(_ITRFEpochStatusReceivedEvent == null) return;

            itrfEpochStatus.Timestamp = new Timestamp();

            if (StateData.ITRFEpochStatus != null && StateData.ITRFEpochStatus.Equals(itrfEpochStatus))
                return;

            StateData.ITRFEpochStatus = itrfEpochStatus;
            ProtectedEventHandlerHelper.Publish(_ITRFEpochStatusReceivedEvent, StateData.ITRFEpochStatus);
        }

        /// <summary>
        /// Receives only the changed entries. They are merged into StateData per type, so types not
        /// in this update keep their earlier stored value.
        /// </summary>
        private void PublishRTXSubscriptionStatus(Dictionary<RTXType, IRTCStatusRTXSubscription> differences)
        {
            // Without subscribers nothing is stored, so the next option page 2 finds the same
            // differences again.
            if(_rtxSubscriptionStatusReceivedEvent == null) return;

            foreach(IRTCStatusRTXSubscription entry in differences.Values)
            {
                StateData.RTXSubscriptionStatusEntries[entry.Type] = entry;
            }

            // Subscribers get a read-only view over the differences dictionary that holds only the
            // changed types, not the full stored set.
            ProtectedEventHandlerHelper.Publish(_rtxSubscriptionStatusReceivedEvent, new ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>(differences));
        }

        #endregion

        #endregion
    }
}
