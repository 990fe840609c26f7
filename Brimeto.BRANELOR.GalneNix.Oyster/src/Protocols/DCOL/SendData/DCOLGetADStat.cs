/*
 * Builds a message with no payload: BuildFrame adds nothing, so only the GetADStat ID given to the
 * base constructor identifies it, and Clone makes a new instance through the base copy
 * constructor.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    /// <summary>
    /// Summary description for DCOLGetADStat.
    /// </summary>
    public sealed class DCOLGetADStat : DCOLSendDataBase
    {
        public DCOLGetADStat()
            : base(DCOLSendDataID.GetADStat)
        {
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLGetADStat(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
        }

        #endregion

        #region Private members

        private DCOLGetADStat(DCOLGetADStat other)
            : base(other)
        {
        }

        #endregion
    }
}
