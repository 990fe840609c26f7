using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// An object which comprises part of a Frame
    /// </summary>
    public interface IFrameData : IPublishable
    {
        /// <summary>
        /// Return the frame protocol
        /// </summary>
        string Protocol { get; }

        /// <summary>
        /// Current position in byte array
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Current number of added bytes
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Have we met the conditions to declare this frame complete?
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Have we encountered an EOF marker?
        /// </summary>
        bool IsEOF { get; }

        /// <summary>
        /// Get the byte order of the protocol
        /// </summary>
        ByteOrderType ByteOrder { get; }

        /// <summary>
        /// Returns the byte at the current Index.
        /// </summary>
        byte GetValue();

        /// <summary>
        /// Store contents as an array of bytes
        /// </summary>
        /// <returns>Array of frame bytes</returns>
        byte[] Store();

        /// <summary>
        /// Add one values as part of a Frame
        /// </summary>
        /// <param name="newval">Next value</param>
        /// <remarks>
        /// Internal storage will be grown as necessary
        /// </remarks>
        void Add(byte newval);

        /// <summary>
        /// Add one or more values as part of a Frame
        /// </summary>
        /// <param name="dataBuffer">bytes to add</param>
        /// <param name="startIndex">index of first byte to add</param>
        /// <param name="count">number of bytes to add</param>
        /// <remarks>
        /// Internal storage will be grown as necessary
        /// </remarks>
        void Add(byte[] dataBuffer, int startIndex, int count);

        /// <summary>
        /// Grows the internal storage by the given length, ahead of adds, so that bulk writes do
        /// not resize one byte at a time.
        /// </summary>
        void AddStorage(int length);

        /// <summary>
        /// Reinitialise received data
        /// </summary>
        void Reset();
    }
}
