using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to poll the current navigation parameters.
    /// </summary>
    public sealed class SiRFPollNavigationParameters : SiRFSendDataBase
    {
        /// <summary>
        /// Carries no settings; the payload is a single zero byte.
        /// </summary>
        public SiRFPollNavigationParameters()
            : base(SiRFSendDataID.PollNavigationParameters)
        {
        }

        /// <summary>
        /// Create a copy of this PollNavigationParameters.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFPollNavigationParameters(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // A payload byte is still written even though the poll has no parameters.
            FrameAccessor.Add(frame, (byte)0);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFPollNavigationParameters(SiRFPollNavigationParameters other)
            : base(other)
        {
        }

        #endregion
    }
}
