namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// GNSS Request ID Enumeration
    /// </summary>
    public enum GNSSRequestID
    {
        /// <summary>
        /// No request pending.
        /// </summary>
        None,

        /// <summary>
        /// Request to reset the receiver
        /// </summary>
        ResetReceiver,

        /// <summary>
        /// Request to power down the receiver.
        /// </summary>
        PowerDown,
    }
}
