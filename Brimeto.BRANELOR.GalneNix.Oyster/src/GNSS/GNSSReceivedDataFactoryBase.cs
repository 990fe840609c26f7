namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
	using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

	/// <summary>
	/// The base class for implementing the IGNSSReceivedDataFactory
	/// </summary>
	public abstract class GNSSReceivedDataFactoryBase<FrameType, DataType> :
		IGNSSReceivedDataFactory<FrameType, DataType>
		where FrameType : IFrameReceivedData, new()
		where DataType : IBasicReceivedData<FrameType>
	{
		/// <summary>
		/// Called when a data type is received.
		/// </summary>
		/// <param name="data">Event data.</param>
		public abstract void OnDataReceived(DataType data);

		/// <summary>
		/// Called when a receiver has booted and loaded its configuration/data factory.
		/// </summary>
		/// <param name="info">Receiver information</param>
		/// <param name="capabilities">Receiver's capabilities</param>
		public abstract void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities);

		/// <summary>
		/// Resets the data factory's internal state.
		/// </summary>
		public abstract void Reset();
	}
}
