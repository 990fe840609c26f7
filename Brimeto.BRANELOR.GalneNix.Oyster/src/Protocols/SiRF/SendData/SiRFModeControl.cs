/*
 * Builds the payload of the navigation mode control send frame from seven caller-supplied values.
 * The constructor stores each value as a raw byte or ushort. BuildFrame later writes them into an
 * ISiRFSendFrame in a fixed order with constant zero bytes between them, and Clone goes through a
 * private copy constructor so the copy carries the same values and base state.
 */
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to set the navigation mode control parameters.
    /// </summary>
    public sealed class SiRFModeControl : SiRFSendDataBase
    {
        #region FieldsStructs

        /// <summary>
        /// The constructor takes plain bytes rather than these enums, so a caller casts them; for
        /// example, (byte)DegradedMode.Level3 gives 0x02.
        /// </summary>
        public enum DegradedMode
        {
            Level1 = 0x00,
            Level2 = 0x01,
            Level3 = 0x02,
            Level4 = 0x03,
            Level5 = 0x04
        }

        public enum DegradedTimeout
        {
            Disable = 0x00
        }

        public enum DeadReconTimeout
        {
            Disable = 0x00
        }

        /// <summary>
        /// Specify the altitude methods for the GPS module to use when getting
        /// a fix.
        /// </summary>
        public enum AltitudeHoldMode
        {
            /// <summary>
            /// Members after Auto take the next integer values, so UserInput is 1 and DoNotHold is
            /// 2.
            /// </summary>
            Auto = 0x00,
            UserInput,
            DoNotHold
        }

        public enum AltitudeHoldSource
        {
            LastComputed = 0x00,
            UserInput
        }

        public enum TrackSmoothing
        {
            Disable = 0x00,
            Enable = 0x01
        }

        #endregion

        #region Fields

        /// <summary>
        /// These fields hold the raw values as given and nothing checks them against the enums, so
        /// an out-of-range byte such as 7 for the degraded mode is stored and later sent unchanged.
        /// </summary>
        private byte _degradedMode;
        private ushort _altitude;
        private byte _altHoldMode;
        private byte _altHoldSource;
        private byte _degradedTimeout;
        private byte _deadReconTimeout;
        private byte _trackSmoothing;

        #endregion

        public SiRFModeControl(byte degradedMode, ushort altitude,
            byte altHoldMode, byte altHoldSource, byte degradedTimeout,
            byte deadReconTimeout, byte trackSmoothing)
            : base(SiRFSendDataID.ModeControl)
        {
            _degradedMode = degradedMode;
            _altitude = altitude;
            _altHoldMode = altHoldMode;
            _altHoldSource = altHoldSource;
            _degradedTimeout = degradedTimeout;
            _deadReconTimeout = deadReconTimeout;
            _trackSmoothing = trackSmoothing;
        }

        /// <summary>
        /// Create a copy of this ModeControl.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFModeControl(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // Writes twelve entries in wire order, with constant zero bytes in the first, second,
            // fourth, fifth and ninth positions and the fields in constructor order between them;
            // moving any line shifts every later field.
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, _degradedMode);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            // Altitude is the only ushort field, so this call picks the ushort overload of
            // FrameAccessor.Add rather than the byte one.
            FrameAccessor.Add(frame, _altitude);
            FrameAccessor.Add(frame, _altHoldMode);
            FrameAccessor.Add(frame, _altHoldSource);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, _degradedTimeout);
            FrameAccessor.Add(frame, _deadReconTimeout);
            FrameAccessor.Add(frame, _trackSmoothing);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFModeControl(SiRFModeControl other)
            : base(other)
        {
            // All fields are value types, so the clone shares no state with the source for these
            // members.
            _degradedMode = other._degradedMode;
            _altitude = other._altitude;
            _altHoldMode = other._altHoldMode;
            _altHoldSource = other._altHoldSource;
            _degradedTimeout = other._degradedTimeout;
            _deadReconTimeout = other._deadReconTimeout;
            _trackSmoothing = other._trackSmoothing;
        }

        #endregion
    }
}
