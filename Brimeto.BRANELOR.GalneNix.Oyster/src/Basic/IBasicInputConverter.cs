using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// A Basic Input Converter
    /// </summary>
    public interface IBasicInputConverter : IFrameInputConverter
    {
        /// <summary>
        /// Data has been received
        /// </summary>
        event ProtectedEventHandler<IBasicReceivedData> BasicDataReceived;
    }
}
