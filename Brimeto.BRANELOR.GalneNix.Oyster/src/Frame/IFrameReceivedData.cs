using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// Received data
    /// </summary>
    /// <remarks>
    /// Assumes a binary and fixed Protocol ID at position 0 in the received data frame.
    /// </remarks>
    public interface IFrameReceivedData : IFrameData
    {
        /// <summary>
        /// Gets the Frame Protocol ID
        /// </summary>
        byte ID { get; }

        /// <summary>
        /// The number of bytes comprising the frame's Payload
        /// </summary>
        int PayloadLength { get; }

        /// <summary>
        /// The position in the frame of the Payload
        /// </summary>
        int PayloadStartIndex { get; }

        /// <summary>
        /// Build received data
        /// </summary>
        /// <param name="data">Byte to add to build process</param>
        /// <returns>State</returns>
        FrameReceivedState Build( byte data );
    }
}
