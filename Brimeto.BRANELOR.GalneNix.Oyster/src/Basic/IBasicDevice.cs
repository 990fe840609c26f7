using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// A Basic-capable device
    /// </summary>
    public interface IBasicDevice : IFrameDevice, IDisposable
    {
        /// <summary>
        /// Basic data was received from the device
        /// </summary>
        event ProtectedEventHandler<IBasicReceivedData> BasicDataReceived;

        /// <summary>
        /// Basic data was sent to the device
        /// </summary>
        event ProtectedEventHandler<IBasicSendData> BasicDataSent;

        /// <summary>
        /// Install the Basic input converter
        /// </summary>
        /// <param name="converter">Converter to use</param>
        void InstallInputConverter(IBasicInputConverter converter);
    }
}
