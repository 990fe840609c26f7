using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to turn on the navigation DGPS source.
    /// </summary>
    public sealed class SiRFNavigationDGPSSource : SiRFSendDataBase
    {
        #region FieldsStructs

        /// <summary>
        /// Only the byte value is stored, so callers cast one of these members when constructing.
        /// </summary>
        public enum DGPSSource
        {
            None = 0x00,
            SBAS = 0x01,
            ExternalRTC = 0x02,
            InternalBeacon = 0x03,
            UserSoftware = 0x04
        }

        #endregion

        #region Fields

        private byte _dgpsSource;

        #endregion

        public SiRFNavigationDGPSSource(byte dgpsSource)
            : base(SiRFSendDataID.NavigationDGPSSource)
        {
            _dgpsSource = dgpsSource;
        }

        /// <summary>
        /// Create a copy of this NavigationDGPSSource.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFNavigationDGPSSource(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // The five trailing zero bytes pad the payload to its fixed length.
            FrameAccessor.Add(frame, _dgpsSource);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFNavigationDGPSSource(SiRFNavigationDGPSSource other)
            : base(other)
        {
            _dgpsSource = other._dgpsSource;
        }

        #endregion
    }
}
