/*
 * Builds an option-key message: a zero byte followed by the key string passed to the constructor,
 * written through the string overload of Add with false as its second argument.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLOptionKeyOperation.
	/// </summary>
    public sealed class DCOLOptionKeyOperation : DCOLSendDataBase
    {
        public DCOLOptionKeyOperation(string optionKey)
            : base(DCOLSendDataID.OptionKeyOperation)
        {
            // The string is stored as given and not checked, and the clone shares the same string
            // reference.
            _optionKey = optionKey;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLOptionKeyOperation(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add((byte)0);
            frame.Add(_optionKey, false);
        }

        #endregion

        #region Private members

        private DCOLOptionKeyOperation(DCOLOptionKeyOperation other)
            : base(other)
        {
            this._optionKey = other._optionKey;
        }

        #endregion

        #region Private vars

        string _optionKey;

        #endregion
    }
}
