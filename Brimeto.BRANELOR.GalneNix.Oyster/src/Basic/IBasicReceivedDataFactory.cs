using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// A received data factory
    /// </summary>
    /// <typeparam name="FrameType">A type implementing IFrameReceivedData</typeparam>
    /// <typeparam name="DataType">A type implementing IBasicReceivedData</typeparam>
    public interface IBasicReceivedDataFactory<FrameType, DataType>
        where FrameType : IFrameReceivedData, new()
        where DataType : IBasicReceivedData<FrameType>
    {
        /// <summary>
        /// Data has been received
        /// </summary>
        event ProtectedEventHandler<DataType> DataReceived;

        /// <summary>
        /// React to notification that data has been received
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        void OnDataReceived( FrameType data );

        /// <summary>
        /// Reset the decoder
        /// </summary>
        void Reset();
    }
}
