/*
 * Builds the channel-control message from seven tracking-mode bytes. The constructor stores the
 * bytes exactly as given, and BuildFrame adds them to the frame in fixed order, first through
 * seventh. Each byte is a bit set whose flags are named by the matching nested enum, from
 * TrackingModesType for the first byte to TrackingModes7Type for the seventh. Clone uses the
 * private copy constructor, which copies all seven bytes and passes the rest of the state to the
 * base copy constructor.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using System;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLChannelControl.
	/// </summary>
	public sealed class DCOLChannelControl : DCOLSendDataBase
	{
        /// <summary>
        /// The constructor takes raw bytes, not the flag enums, so callers combine flags and cast
        /// the result; for example, L1P | L2 is 1 + 4 = 0x05 for trackingModes. No bits are
        /// checked, so any byte value is stored.
        /// </summary>
        public DCOLChannelControl(
            byte trackingModes,
            byte trackingModes2,
            byte trackingModes3,
            byte trackingModes4,
            byte trackingModes5,
            byte trackingModes6,
            byte trackingModes7
            )
            : base(DCOLSendDataID.ChannelControl)
        {
            _trackingModes = trackingModes;
            _trackingModes2 = trackingModes2;
            _trackingModes3 = trackingModes3;
            _trackingModes4 = trackingModes4;
            _trackingModes5 = trackingModes5;
            _trackingModes6 = trackingModes6;
            _trackingModes7 = trackingModes7;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLChannelControl(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            // The order of these seven Add calls is the order the bytes are sent; reordering them
            // would shift each byte into another mode set.
            frame.Add(_trackingModes);
            frame.Add(_trackingModes2);
            frame.Add(_trackingModes3);
            frame.Add(_trackingModes4);
            frame.Add(_trackingModes5);
            frame.Add(_trackingModes6);
            frame.Add(_trackingModes7);
        }

        #endregion

        #region Private members

        /// <summary>
        /// The copy is made field by field so the clone writes the same seven bytes as its source.
        /// </summary>
        private DCOLChannelControl(DCOLChannelControl other)
            : base(other)
        {
            this._trackingModes = other._trackingModes;
            this._trackingModes2 = other._trackingModes2;
            this._trackingModes3 = other._trackingModes3;
            this._trackingModes4 = other._trackingModes4;
            this._trackingModes5 = other._trackingModes5;
            this._trackingModes6 = other._trackingModes6;
            this._trackingModes7 = other._trackingModes7;
        }

        #endregion

        #region Private vars

        byte _trackingModes;
        byte _trackingModes2;
        byte _trackingModes3;
        byte _trackingModes4;
        byte _trackingModes5;
        byte _trackingModes6;
        byte _trackingModes7;

        #endregion

        #region Public consts/enums/structs

        /// <summary>
        /// Bit 5 of the first byte has no named flag: SeparateL2C is bit 4 and L5 jumps to bit 6,
        /// so L5 | GLONASS is 0x40 + 0x80 = 0xC0.
        /// </summary>
        [Flags]
        public enum TrackingModesType : byte
        {
            L1P = 1 << 0,
            L2P = 1 << 1,
            L2 = 1 << 2,
            L2X = 1 << 3,
            SeparateL2C = 1 << 4,
            L5 = 1 << 6,
            GLONASS = 1 << 7
        }
        [Flags]
        public enum TrackingModes2Type : byte
        {
            GLONASSL1P = 1 << 0,
            GLONASSL2P = 1 << 1,
            L5I = 1 << 2,
            L5Q = 1 << 3,
            L2CCM = 1 << 4,
            L2CCL = 1 << 5,
            GLONASSL2CA = 1 << 6,
            GLONASSL2CAL2P = 1 << 7
        }
        [Flags]
        public enum TrackingModes3Type : byte
        {
            GalileoE1 = 1 << 0,
            GalileoE5A = 1 << 1,
            GalileoE5B = 1 << 2,
            GalileoE5AltBOC = 1 << 3,
            GalileoE1CBOC = 1 << 4,
            GalileoE1Data = 1 << 5,
            GalileoE1Pilot = 1 << 6,
            GalileoE5AData = 1 << 7
        }
        [Flags]
        public enum TrackingModes4Type : byte
        {
            GalileoE5APilot = 1 << 0,
            GalileoE5BData = 1 << 1,
            GalileoE5BPilot = 1 << 2,
            GalileoE5AltBOCData = 1 << 3,
            GalileoE5AltBOCPilot = 1 << 4,
            GalileoE5AltBOCFull = 1 << 5,
            BeiDouB1 = 1 << 6,
            BeiDouB2 = 1 << 7
        }
        [Flags]
        public enum TrackingModes5Type : byte
        {
            BeiDouB3 = 1 << 0,
            GPSL1E = 1 << 1,
            QZSSL1CA = 1 << 2,
            QZSSL1SAIF = 1 << 3,
            QZSSL1C = 1 << 4,
            QZSSL1CData = 1 << 5,
            QZSSL1CPilot = 1 << 6,
            QZSSL2C = 1 << 7

        }
        /// <summary>
        /// Only bits 0 through 6 are named here, and TrackingModes7Type names bit 0 alone, so a
        /// seventh byte built only from these flags is either 0x01 or 0x00.
        /// </summary>
        [Flags]
        public enum TrackingModes6Type : byte
        {
            QZSSL2CCM = 1 << 0,
            QZSSL2CCL = 1 << 1,
            QZSSL5 = 1 << 2,
            QZSSL5I = 1 << 3,
            QZSSL5Q = 1 << 4,
            QZSSLEX = 1 << 5,
            GLONASSG3 = 1 << 6
        }
        [Flags]
        public enum TrackingModes7Type : byte
        {
            GLONASSG3Pilot = 1 << 0

        }

        #endregion
    }
}
