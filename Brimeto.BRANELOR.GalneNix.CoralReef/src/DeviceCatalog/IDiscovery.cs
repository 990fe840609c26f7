using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    /// <summary>
    /// A scan for nearby devices.
    /// </summary>
    public interface IDiscovery
    {
        /// <summary>
        /// A null value means no discovery time is held.
        /// </summary>
        DateTime? LastDiscoveryPerformed { get; set; }

        bool IsDiscovering { get; }

        void Discover();

        void CancelDiscovery();

        event ProtectedEventHandler DiscoveryStarted;

        event ProtectedEventHandler DiscoveryComplete;
    }
}
