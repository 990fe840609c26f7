using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData
{
	/// <summary>
	/// The receiver status events.
	/// </summary>
	public interface IReceiverStatusEvents
	{
		/// <summary>
		/// The hardware status received event.
		/// </summary>
		event ProtectedEventHandler<IHardwareStatus> HardwareStatusReceived;
	}
}
