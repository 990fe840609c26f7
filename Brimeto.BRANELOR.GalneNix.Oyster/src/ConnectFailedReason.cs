namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Reasons for failing to connect to a receiver.
    /// </summary>
    public enum ConnectFailedReason : int
    {
        /// <summary> Unknown reason </summary> 
        Unknown = 0,
        /// <summary> Failed to open connection</summary> 
        FailedToOpen,
        /// <summary> Failed to connect to receiver</summary> 
        FailedToConnect,
        /// <summary> A timeout occured </summary> 
        TimeoutOccurred,
    }
}
