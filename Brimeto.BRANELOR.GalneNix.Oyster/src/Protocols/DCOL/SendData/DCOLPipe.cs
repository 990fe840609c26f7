/*
 * Builds a pipe message of two port bytes, portA then portB, written in that order; Clone copies
 * both through the private copy constructor.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLPipe.
	/// </summary>
	public sealed class DCOLPipe : DCOLSendDataBase
	{
        public DCOLPipe( byte portA, byte portB )
			: base( DCOLSendDataID.Pipe )
		{
			_portA = portA;
			_portB = portB;
		}

		#region ICloneableObject Members

		public override object Clone()
		{
			return new DCOLPipe(this);
		}

		#endregion

		#region IFrameSendData Members

		protected override void BuildFrame(IDCOLSendFrame frame)
		{
			// Swapping these two Add calls would swap the order in which the two ports are sent.
			frame.Add( _portA );
			frame.Add( _portB );
		}

		#endregion

		#region Private members

		private DCOLPipe(DCOLPipe other)
			: base(other)
		{
			this._portA = other._portA;
			this._portB = other._portB;
		}

		#endregion

		#region Private vars

		byte _portA;
		byte _portB;

		#endregion
	}
}
