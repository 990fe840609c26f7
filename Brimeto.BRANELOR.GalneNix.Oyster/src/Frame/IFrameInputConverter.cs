using System;
using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// An Oyster Protocol Input Converter.
    /// </summary>
    public interface IFrameInputConverter
    {
        /// <summary>
        /// A data frame has been received
        /// </summary>
        event ProtectedEventHandler<IFrameReceivedData> FrameDataReceived;

        /// <summary>
        /// Return the FramId/Length converter key
        /// </summary>
        KeyValuePair<int, int> ConverterKey { get; }

        /// <summary>
        /// Process a received byte
        /// </summary>
        /// <param name="data">Byte to process</param>
        /// <returns>State of the frame building</returns>
        FrameBuildState Process(byte data);

        /// <summary>
        /// Reset frame building only
        /// </summary>
        void Reset();

        /// <summary>
        /// Reset frame building and decoded data
        /// </summary>
        void FullReset();
    }
}
