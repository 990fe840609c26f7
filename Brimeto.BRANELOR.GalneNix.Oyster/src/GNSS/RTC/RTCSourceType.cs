namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// A list of supported RTC source types
    /// </summary>
    public enum RTCSourceType
    {
        /// <summary>
        /// No type
        /// </summary>
        None,

        /// <summary>
        /// Receive RTC data via the internet
        /// </summary>
        Internet = 2,

        /// <summary>
        /// Receive RTC data via OmniSTAR
        /// </summary>
        OmniSTAR,

        /// <summary>
        /// Receive RTC data via SBAS
        /// </summary>
        SBAS,
    }
}
