/*
 * Builds a status message whose payload is either empty or a single packet-format byte, depending
 * on which constructor ran. _sendPacketFormat records that choice, and BuildFrame reads it.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLGetStat1.
	/// </summary>
	public sealed class DCOLGetStat1 : DCOLSendDataBase
	{
        public enum PacketFormat
        {
            Legacy = 0,
            New = 1
        };

        public DCOLGetStat1()
            : base( DCOLSendDataID.GetStat1 )
        {
            _sendPacketFormat = false;
        }

        /// <summary>
        /// Passing Legacy (0) here still sends one byte, 0x00, whereas the parameterless form sends
        /// none.
        /// </summary>
        public DCOLGetStat1( byte packetFormat )
            : base( DCOLSendDataID.GetStat1 )
        {
            _sendPacketFormat = true;
            _packetFormat = packetFormat;
        }

		#region ICloneableObject Members

		public override object Clone()
		{
            return new DCOLGetStat1(this);
		}

		#endregion

		#region IFrameSendData Members

		protected override void BuildFrame(IDCOLSendFrame frame)
		{
            if (_sendPacketFormat)
            {
                frame.Add(_packetFormat);
            }
		}

		#endregion

        #region Private members

        private DCOLGetStat1(DCOLGetStat1 other)
            : base(other)
        {
            // Both fields are copied so the clone keeps the same empty or one-byte payload.
            this._sendPacketFormat = other._sendPacketFormat;
            this._packetFormat = other._packetFormat;
        }

        #endregion

        #region Private vars

        bool _sendPacketFormat;
        byte _packetFormat;

        #endregion
    }
}
