using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Base interface for all publishable Oyster data
    /// </summary>
    public interface IPublishable : ICloneable
    {
        /// <summary>
        /// Timestamping source
        /// </summary>
        ITimestamp Timestamp { get; set; }

        /// <summary>
        /// Is data valid within constraints of object
        /// </summary>
        bool IsValid { get; set; }
    }
}
