using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
	/// <summary>
	/// IDCOLSendData.
	/// </summary>
	public interface IDCOLSendData : IBasicSendData
	{
		/// <summary>
		/// Constructs the frame.
		/// </summary>
		/// <returns>The frame.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		T ConstructFrame<T>()
			where T : DCOLSendFrame, new();
	}
}
