using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to set the power mask.
    /// </summary>
    public sealed class SiRFPowerMaskControl : SiRFSendDataBase
    {
        #region Fields

        private byte _powerMask;

        #endregion

        public SiRFPowerMaskControl(byte powerMask)
            : base(SiRFSendDataID.PowerMaskControl)
        {
            _powerMask = powerMask;
        }

        /// <summary>
        /// Create a copy of this PowerMaskControl.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFPowerMaskControl(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // The leading zero byte precedes the mask, so the mask is always the second payload
            // byte.
            FrameAccessor.Add(frame, (byte)0);
            FrameAccessor.Add(frame, _powerMask);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFPowerMaskControl(SiRFPowerMaskControl other)
            : base(other)
        {
            _powerMask = other._powerMask;
        }

        #endregion
    }
}
