/*
 * Builds a power-down message with a fixed payload of nine zero bytes. The constructor takes no
 * arguments, so every instance sends the same frame content and Clone has no fields to copy.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    /// <summary>
	/// Summary description for DCOLPwrDwn.
	/// </summary>
	public sealed class DCOLPwrDwn : DCOLSendDataBase
	{
        public DCOLPwrDwn()
            : base( DCOLSendDataID.PwrDwn )
        {
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLPwrDwn(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
			// These nine Add calls of a zero byte make up the whole payload; removing one would
			// shorten it to eight bytes.
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
			frame.Add( (byte)0 );
		}

        #endregion

        #region Private members

        private DCOLPwrDwn(DCOLPwrDwn other)
            : base(other)
        {
        }

        #endregion
    }
}
