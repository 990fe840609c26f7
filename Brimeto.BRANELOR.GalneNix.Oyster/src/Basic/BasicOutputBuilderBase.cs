/*
 * Turns outgoing basic data into frames and writes their stored bytes to the connection, silently
 * skipping an item when the connection is closed or cannot send, or its frame is null or invalid;
 * a transaction sends its items one by one.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
	public abstract class BasicOutputBuilderBase
	{
		protected IConnection Connection { get; set; }
		protected WorkQueue WorkQueue { get; set; }

		public BasicOutputBuilderBase(IConnection connection)
		{
			this.Connection = connection;
			// A null connection throws here, because the constructor reads its work queue.
			WorkQueue = Connection.WorkQueue;
		}

		public void SendData(IBasicSendData data)
		{
			IConnection connection = this.Connection;
			if (connection == null || !connection.IsOpen || !connection.CanSendData)
				return;

			IFrameSendData output = data.ConstructFrame();
			if (output == null || !output.IsValid)
				return;

			connection.SendData(output.Store());
		}

		public void SendData(IBasicTransaction transaction)
		{
			foreach (IBasicSendData data in transaction)
			{
				SendData(data);
			}
		}
	}
}
