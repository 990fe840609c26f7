using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Switches to the NMEA mode
    /// </summary>
    public sealed class SiRFSwitchToNMEA : SiRFSendDataBase
    {
        #region Private Variables

        /// <summary>
        /// Written after the per-sentence pairs as a 16-bit value, so the full UInt16 range reaches
        /// the frame without truncation to a byte.
        /// </summary>
        private UInt16 _baudRate;
        private byte _intervalGGA;
        private byte _intervalGLL;
        private byte _intervalGSA;
        private byte _intervalGSV;
        private byte _intervalRMC;
        private byte _intervalVTG;
        private byte _intervalMSS;
        private byte _intervalZDA;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baudRate">baud rate for NMEA</param>
        /// <param name="intervalGGA">interval for GGA in seconds</param>
        /// <param name="intervalGLL">interval for GLL in seconds</param>
        /// <param name="intervalGSA">interval for GSA in seconds</param>
        /// <param name="intervalGSV">interval for GSV in seconds</param>
        /// <param name="intervalRMC">interval for RMC in seconds</param>
        /// <param name="intervalVTG">interval for VTG in seconds</param>
        /// <param name="intervalMSS">interval for MSS in seconds</param>
        /// <param name="intervalZDA">interval for ZDA in seconds</param>
        public SiRFSwitchToNMEA(UInt16 baudRate,
            byte intervalGGA,
            byte intervalGLL,
            byte intervalGSA,
            byte intervalGSV,
            byte intervalRMC,
            byte intervalVTG,
            byte intervalMSS,
            byte intervalZDA)
            : base(SiRFSendDataID.SwitchToNMEA)
        {
            // Values are stored as given; nothing here checks ranges, so whatever the caller
            // passes lands in the frame unchanged.
            _baudRate = baudRate;
            _intervalGGA = intervalGGA;
            _intervalGLL = intervalGLL;
            _intervalGSA = intervalGSA;
            _intervalGSV = intervalGSV;
            _intervalRMC = intervalRMC;
            _intervalVTG = intervalVTG;
            _intervalMSS = intervalMSS;
            _intervalZDA = intervalZDA;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copy the object
        /// </summary>
        /// <returns>A copy of this object</returns>
        public override object Clone()
        {
            // Copies through the private constructor so the clone carries the same baud rate and
            // intervals as this instance.
            return new SiRFSwitchToNMEA(this);
        }

        /// <summary>
        /// Build the frame
        /// </summary>
        /// <param name="frame">frame object</param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // The payload is a fixed sequence of byte pairs, an interval followed by a 1, with the
            // reserved pairs as zeros; the receiver reads fields by position, so adding, removing
            // or reordering any Add shifts every later field.
            FrameAccessor.Add(frame, (byte)2);
            FrameAccessor.Add(frame, _intervalGGA);                 //GGA (Global Positioning System Fixed Data)
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _intervalGLL);                 //GLL (Geographic Position – Latitude/Longitude)
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _intervalGSA);                 //GSA (GNSS DOP and Active Satellites)
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _intervalGSV);                 //GSV (GNSS satellites in View)
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _intervalRMC);                 //RMC (Recommended Minimum Specific GNSS data)
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, _intervalVTG);                 //VTG (Course Over Ground and Ground Speed)
            FrameAccessor.Add(frame, (byte)1); 
            FrameAccessor.Add(frame, _intervalMSS);                 //MSS (MSS beacon receiver signal to noise ratio, signal strength, frequency and bit rate)
            // The two zero bytes after this pair fill a reserved slot, keeping ZDA at its fixed
            // position.
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, (byte)0);                      //reserved
            FrameAccessor.Add(frame, (byte)0);                      //reserved 2
            FrameAccessor.Add(frame, _intervalZDA);                 //ZDA (Time & Date – UTC, day, month, year and local time zone)
            // A second reserved zero pair follows ZDA and sits just before the baud rate.
            FrameAccessor.Add(frame, (byte)1);
            FrameAccessor.Add(frame, (byte)0);                      //reserved
            FrameAccessor.Add(frame, (byte)0);                      //reserved 2

            // Must stay the last field and stay UInt16; the base class and FrameAccessor decide
            // how this value and the message ID enclose the payload.
            FrameAccessor.Add(frame, _baudRate);                    //baud rate
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="other">other object</param>
        private SiRFSwitchToNMEA(SiRFSwitchToNMEA other)
            : base(other)
        {
            // Every field has to be copied here, or a clone would send a frame that differs from
            // the one it was copied from.
            _baudRate = other._baudRate;
            _intervalGGA = other._intervalGGA;
            _intervalGLL = other._intervalGLL;
            _intervalGSA = other._intervalGSA;
            _intervalGSV = other._intervalGSV;
            _intervalRMC = other._intervalRMC;
            _intervalVTG = other._intervalVTG;
            _intervalMSS = other._intervalMSS;
            _intervalZDA = other._intervalZDA;
        }

        #endregion
    }
}
