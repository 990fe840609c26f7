using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Timestamping provider
    /// </summary>
    /// <remarks>
    /// Input is assigned an ITimestamp by an ITimestampProvider
    /// </remarks>
    public interface ITimestamp : ICloneable
    {
        /// <summary>
        /// Timestamped value to represent 
        /// </summary>
        long Value { get; }
    }
}
