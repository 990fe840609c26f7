/*
 * Builds a send-data packet that asks for one option page, passing the GetOpt ID to the base
 * class. The constructor stores the page index, and BuildFrame later writes it as the payload.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLGetOpt.
	/// </summary>
	public sealed class DCOLGetOpt : DCOLSendDataBase
	{
        /// <summary>
        /// Any byte value is accepted, since nothing here checks its range.
        /// </summary>
        public DCOLGetOpt( byte pageIndex )
            : base( DCOLSendDataID.GetOpt )
        {
            _pageIndex = pageIndex;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLGetOpt(this);
        }

        #endregion

        #region IFrameSendData Members

        /// <summary>
        /// The payload is the single page index byte.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(_pageIndex);
        }

        #endregion

        #region Private members

        /// <summary>
        /// Used only by Clone. The single byte field is copied by value, so the clone shares no
        /// state with its source.
        /// </summary>
        private DCOLGetOpt(DCOLGetOpt other)
            : base(other)
        {
            this._pageIndex = other._pageIndex;
        }

        #endregion

        #region Private vars

        byte _pageIndex;

        #endregion
    }
}
