using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to enable or disable static navigation.
    /// </summary>
    public sealed class SiRFStaticNavigation : SiRFSendDataBase
    {
        /// <summary>
        /// Backed by byte, yet the constructor takes a byte, so members still need an explicit
        /// cast.
        /// </summary>
        public enum StaticMode : byte
        {
            Disable = 0x00,
            Enable = 0x01
        }

        private byte _staticMode;

        public SiRFStaticNavigation(byte staticMode)
            : base(SiRFSendDataID.StaticNavigation)
        {
            _staticMode = staticMode;
        }

        /// <summary>
        /// Create a copy of this StaticNavigation.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFStaticNavigation(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // The whole payload is this single mode byte.
            FrameAccessor.Add(frame, _staticMode);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFStaticNavigation(SiRFStaticNavigation other)
            : base(other)
        {
            _staticMode = other._staticMode;
        }

        #endregion
    }
}
