using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A GNSS Receiver
    /// </summary>
    public interface IGNSSReceiver : IBasicDevice, IEpochDataEvents, IReceiverStatusEvents, IRealtimeStatusEvents
    {
        /// <summary>
        /// Receiver has been Initialised
        /// </summary>
        /// <remarks>
        /// At a minimum we issue: Set Protocol, GPS Qzero Version,
        /// Request Version, Set Self Survey to false
        /// </remarks> 
        event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> Initialised;

        /// <summary>
        /// Receiver has Failed to Initialise
        /// </summary>
        event ProtectedEventHandler InitialiseFailed;
    }
}
