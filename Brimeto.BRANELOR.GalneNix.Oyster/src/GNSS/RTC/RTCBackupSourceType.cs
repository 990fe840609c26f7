namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Defines a back-up RTC source type
    /// </summary>
    public enum RTCBackupSourceType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Directs the receiver to use SBAS as a backup for the specified RTC source
        /// </summary>
        SBAS = 2,
    }
}
