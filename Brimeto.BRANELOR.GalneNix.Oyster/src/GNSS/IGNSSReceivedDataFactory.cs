using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A GNSS Received Data Factory
    /// </summary>
    /// <typeparam name="FrameType">A type implementing IFrameReceivedData</typeparam>
    /// <typeparam name="DataType">A type implementing IBasicReceivedData</typeparam>
    public interface IGNSSReceivedDataFactory<
			FrameType, 
			DataType> where FrameType : IFrameReceivedData, new()
				where DataType : IBasicReceivedData<FrameType>
    {
        /// <summary>
        /// React to notification that received data has been received
        /// </summary>
        /// <param name="data">Object of type DataType</param>
        void OnDataReceived(DataType data);

		/// <summary>
		/// React to notification that receivr has booted successfully
		/// </summary>
		/// <param name="info">Receiver Info object</param>
		/// <param name="capabilities">Receiver Capabilites object</param>
		void OnBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities);

        /// <summary>
        /// Reset the decoder
        /// </summary>
        void Reset();
    }
}
