using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Reasons for disconnection
    /// </summary>
    public enum DisconnectedReason : int
    {
        /// <summary>Unknown reason</summary>
        Unknown = 0,        
        /// <summary>Normal disconnect</summary>
        Normal,             
        /// <summary>Timeout occurred</summary>
        TimeoutOccurred,
        /// <summary>Receiver has been reset</summary>
        ReceiverReset,      
        /// <summary>Receiver powered down</summary>
        ReceiverPowerDown,  
    }
}
