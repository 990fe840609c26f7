using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// Data to be sent
    /// </summary>
    /// <remarks>
    /// Assumes a binary and fixed Protocol ID at position 0 in the received data frame.
    /// </remarks>
    public interface IFrameSendData : IFrameData
    {
        /// <summary>
        /// Add multiple bytes of queue protocol data
        /// </summary>
        /// <param name="data">Array of bytes to add</param>
        /// <param name="length">Number of bytes to add</param>
        void Add(byte[] data, short length);

        /// <summary>
        /// Add multiple bytes of queue protocol data
        /// </summary>
        /// <param name="data">Array of bytes to add</param>
        /// <param name="length">Number of bytes to add</param>
        /// <param name="reverse">Write the byte into the array from the end of the array</param>
        void Add(byte[] data, short length, bool reverse);

    }
}
