/*
 * Builds the message that sets one port's output or input role. The port, status and I/O type
 * bytes go to the frame first, then the ushort epoch rate, then the flags1 byte. A flags2 byte
 * follows only when the six-argument constructor was used, and the _useFlags2 field records which
 * constructor ran. Status, IOType, Flags1 and Flags2 name the values for the byte parameters, but
 * the constructors take plain bytes, so enum values must be cast. Clone copies every field,
 * including _useFlags2, through the private copy constructor.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using System;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLCommOut.
	/// </summary>
	public sealed class DCOLCommOut : DCOLSendDataBase
	{
        /// <summary>
        /// No values are given, so the names number from 0: Off is 0, On is 1, and the last,
        /// SBASOnly, is 13.
        /// </summary>
        public enum Status
        {
            Off, On, AllOff, OnAuto, BatteryChargerEnabled, OnPower, 
            OnBeeperOff, OnBeeperOn, OnBeeperDuringSurvey, Network,
            SBASDisabledReserved, SBASStandby, SBASAuto, SBASOnly
        };
        /// <summary>
        /// These values are int, not byte, so a cast is needed for the ioType parameter. NMEA_GXP
        /// and NMEA_WPL share 25, and NMEA_GGK and NMEA_PTNL_GGK share 48, so each pair sends the
        /// same byte; 61 and 62 have no name.
        /// </summary>
        public enum IOType
        {
            PowerOutput = 0,
            PositiveSlopeEventAndPPS = 1,
            NegativeSlopeEventAndPPS = 2,
            SlopeSwapEventForLandSeismic = 3,
            VibTruckOutput = 4,
            RTCM_BINARY_Corrections_INPUT = 5,
            RTCM_ASCII_Corrections = 6,
            RTCM_AUXILIARY_Corrections = 7,
            RTCM_BINARY_Corrections = 8,
            RTCM_ASCII_Corrections_Printout = 9,
            PositionCalculation_ASCII = 10,
            PositionCalculation_BINARY = 11,
            RawMeasurements_ASCII = 12,
            RawMeasurements_BINARY = 13,
            Ephem_ION_UTC_ASCII = 14,
            Ephem_ION_UTC_BINARY = 15,
            PositionStatisticsASCII = 16,
            PositionStatisticsBINARY = 17,
            NavigationCalculations_ASCII = 18,
            NavigationDisplayUnit_ASCII = 19,
            CompactMeasurementRecord1 = 20,
            RawL1PhaseMessage = 21,
            CompactMeasurementRecord2 = 22,
            CompactMeasurementRecord2_INPUT = 23,
            PPS_ASCII_TimeTag = 24,
            NMEA_GXP =25,
            NMEA_WPL = 25,
            NMEA_GGA = 26,
            NMEA_GLL = 27,
            NMEA_VTG = 28,
            NMEA_ZDA = 29,
            NMEA_PTNL_TSS = 30,
            NMEA_PTNL_TSN = 31,
            NMEA_BWC = 32,
            NMEA_XTE = 33,
            NMEA_ALM = 34,
            NMEA_GSA = 35,
            NMEA_GSV = 36,
            NMEA_RMB = 37,
            NMEA_RMC = 38,
            NMEA_PTNL_DOP = 39,
            PositionCalculations_Type2_ASCII = 40,
            PositionCalculations_Type2_Binary = 41,
            NavigationCalculations_Type2_ASCII = 42,
            NMEA_0183_GRS = 43,
            NMEA_0183_GST = 44,
            NMEA_0183_GBS = 45,
            LocalCoordinates = 46,
            RealTimeSurveyData = 47,
            NMEA_GGK = 48,
            NMEA_PTNL_GGK = 48,
            NMEA_PJK = 49,
            SBASSVCorrectionsCtrl = 50,
            Reserved = 51,
            NMEA_ADV = 52,
            BINEX_Output = 53,
            NMEA_PTNL_PJT = 54,
            NMEA_PTNL_VGK = 55,
            NMEA_PTNL_VHD = 56,
            NMEA_GGK_SYNC = 57,
            NMEA_AVR = 58,
            NMEA_ROT = 59,
            NMEA_HDT = 60,
            NMEA_BPQ = 63,
            NMEA_DG = 64,
            NMEA_DP = 65,
            NMEA_GNS = 66,
            NMEA_DTM = 67,
            NMEA_LLQ = 68,
            NMEA_MSS = 69,
            NMEA_PASHR = 70
        };

        /// <summary>
        /// Flags1 uses bits 0 to 3; for example, ConciseFormat | StreamPositions is 1 + 8 = 0x09.
        /// </summary>
        [Flags]
        public enum Flags1 : byte
        {
            ConciseFormat = 1 << 0,
            AddIODE = 1 << 1,
            StreamEphemeris = 1 << 2,
            StreamPositions = 1 << 3
        };

        /// <summary>
        /// Flags2 names bits 0 to 6 and leaves bit 7 unnamed; for example, IncludeDoppler |
        /// IncludeFLLMeasurements is 0x10 + 0x40 = 0x50.
        /// </summary>
        [Flags]
        public enum Flags2 : byte
        {
            eOutputType27Records = 1 << 0,
            EnablePhaseSmoothing = 1 << 1,
            EnablePseudoRangeSmoothing = 1 << 2,
            EnableVariableRateSmoothedPseudorange = 1 << 3,
            IncludeDoppler = 1 << 4,
            PreferL2COverL2PMeasurements = 1 << 5,
            IncludeFLLMeasurements = 1 << 6
        };

        /// <summary>
        /// The five-argument form clears _useFlags2, so BuildFrame stops after flags1, and _flags2
        /// stays 0.
        /// </summary>
        public DCOLCommOut(
            byte portID,
            byte status,
            byte ioType,
            ushort epochRate,
            byte flags1
            )
            : base(DCOLSendDataID.CommOut)
        {
            _useFlags2 = false;
            _portID = portID;
            _status = status;
            _ioType = ioType;
            _epochRate = epochRate;
            _flags1 = flags1;
        }

        /// <summary>
        /// The six-argument form sets _useFlags2, so flags2 is added as the last byte of the frame.
        /// </summary>
        public DCOLCommOut(
            byte portID,
            byte status,
            byte ioType,
            ushort epochRate,
            byte flags1,
            byte flags2
            )
            : base(DCOLSendDataID.CommOut)
        {
            _useFlags2 = true;
            _portID = portID;
            _status = status;
            _ioType = ioType;
            _epochRate = epochRate;
            _flags1 = flags1;
            _flags2 = flags2;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLCommOut(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(_portID);
            frame.Add(_status);
            frame.Add(_ioType);
            // The epoch rate goes through the ushort overload of Add, unlike the byte fields
            // around it.
            frame.Add(_epochRate);
            frame.Add(_flags1);
            // Only the six-argument constructor sets this flag, so with the five-argument form the
            // frame ends at flags1.
            if (_useFlags2)
            {
                frame.Add(_flags2);
            }
        }

        #endregion

        #region Private members

        private DCOLCommOut(DCOLCommOut other)
            : base(other)
        {
            this._useFlags2 = other._useFlags2;
            this._portID = other._portID;
            this._status = other._status;
            this._ioType = other._ioType;
            this._epochRate = other._epochRate;
            this._flags1 = other._flags1;
            // _flags2 is copied even when it is not sent, so the clone's fields match the source
            // exactly.
            this._flags2 = other._flags2;
        }

        #endregion

        #region Private vars

        bool _useFlags2;
        byte _portID;
        byte _status;
        byte _ioType;
        ushort _epochRate;
        byte _flags1;
        byte _flags2;

        #endregion

    }
}
