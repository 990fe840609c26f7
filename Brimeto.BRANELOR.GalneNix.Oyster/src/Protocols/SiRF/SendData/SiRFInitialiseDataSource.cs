using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to set the time and position (MID 128).
    /// </summary>
    public sealed class SiRFInitialiseDataSource : SiRFSendDataBase
    {
        #region ResetMasks enum

        /// <summary>
        /// Bits combine into the single reset configuration byte; the constructors take a plain
        /// byte, so a combination such as DataValid | ClearEphemeris (0x03) must be cast before
        /// passing.
        /// </summary>
        [Flags]
        public enum ResetMasks
        {
            None = 0x00,
            DataValid = 0x01,
            ClearEphemeris = 0x02,
            ClearAllHistory = 0x04,
            FactoryReset = 0x08,
            EnableNavigationData = 0x10,
            EnableDebugData = 0x20,
            IndicateRTCIsBad = 0x40,
            ClearUserDataInMem = 0x80
        }

        #endregion

        #region Fields

        private uint _ecefX;
        private uint _ecefY;
        private uint _ecefZ;
        private uint _clockOffset;
        private uint _gpsTimeOfWeek;
        private ushort _gpsWeekNum;
        private byte _channels;
        private byte _resetConfig;

        #endregion

        /// <summary>
        /// Creates with reset config and all other member variables
        /// defaulted to 0.
        /// </summary>
        /// <param name="resetConfig"></param>
        public SiRFInitialiseDataSource(byte resetConfig)
            : base(SiRFSendDataID.InitialiseDataSource)
        {
            // Zero position, clock and time leave the receiver to work these out itself; only the
            // reset configuration is meaningful with this constructor.
            _ecefX = 0x00;
            _ecefY = 0x00;
            _ecefZ = 0x00;
            _clockOffset = 0x00;
            _gpsTimeOfWeek = 0x00;
            _gpsWeekNum = 0x00;
            _channels = 0x00;
            _resetConfig = resetConfig;
        }

        /// <summary>
        /// Creates with all member variables specified.
        /// </summary>
        /// <param name="ecefX"></param>
        /// <param name="ecefY"></param>
        /// <param name="ecefZ"></param>
        /// <param name="clockOffset"></param>
        /// <param name="gpsTimeOfWeek"></param>
        /// <param name="gpsWeekNum"></param>
        /// <param name="channels"></param>
        /// <param name="resetConfig"></param>
        public SiRFInitialiseDataSource(uint ecefX, uint ecefY, uint ecefZ,
            uint clockOffset, uint gpsTimeOfWeek, ushort gpsWeekNum, byte channels,
            byte resetConfig) : base(SiRFSendDataID.InitialiseDataSource)
        {
            _ecefX = ecefX;
            _ecefY = ecefY;
            _ecefZ = ecefZ;
            _clockOffset = clockOffset;
            _gpsTimeOfWeek = gpsTimeOfWeek;
            _gpsWeekNum = gpsWeekNum;
            _channels = channels;
            _resetConfig = resetConfig;
        }

        /// <summary>
        /// Create a copy of this InitialiseDataSource.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFInitialiseDataSource(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // Field order here is the wire order and must not change: three ECEF words, clock
            // offset, time of week, week number, channels, then the reset byte.
            FrameAccessor.Add(frame, _ecefX);
            FrameAccessor.Add(frame, _ecefY);
            FrameAccessor.Add(frame, _ecefZ);
            FrameAccessor.Add(frame, _clockOffset);
            FrameAccessor.Add(frame, _gpsTimeOfWeek);
            // The week number is written as a ushort, so it takes two bytes where the preceding
            // fields take four.
            FrameAccessor.Add(frame, _gpsWeekNum);
            FrameAccessor.Add(frame, _channels);
            FrameAccessor.Add(frame, _resetConfig);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFInitialiseDataSource(SiRFInitialiseDataSource other)
            : base(other)
        {
            // Copies every field so Clone yields an independent frame with identical bytes.
            _ecefX = other._ecefX;
            _ecefY = other._ecefY;
            _ecefZ = other._ecefZ;
            _clockOffset = other._clockOffset;
            _gpsTimeOfWeek = other._gpsTimeOfWeek;
            _gpsWeekNum = other._gpsWeekNum;
            _channels = other._channels;
            _resetConfig = other._resetConfig;
        }

        #endregion
    }
}
