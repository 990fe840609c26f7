using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    /// <summary>
    /// Break request.
    /// </summary>
    /// <seealso cref="DCOLSendDataBase" />
    public sealed class DCOLBreakReq : DCOLSendDataBase
    {
        #region DCOLBreakReq

        public DCOLBreakReq()
            : base(DCOLSendDataID.BreakReq)
        {
            //empty
        }
        #endregion DCOLBreakReq

        #region Clone

        /// <summary>
        /// Produce a deep copy of the object.
        /// </summary>
        /// <returns> A deep copy of the object. </returns>
        public override object Clone()
        {
            return new DCOLBreakReq(this);
        }

        #endregion Clone

        #region BuildFrame

        /// <summary>
        /// A break request carries no payload; only the message ID set in the constructor
        /// identifies it.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            //empty
        }

        #endregion BuildFrame

        #region DCOLBreakReq

        private DCOLBreakReq(DCOLBreakReq other)
            : base(other)
        {
            //empty
        }

        #endregion DCOLBreakReq
    }
}
