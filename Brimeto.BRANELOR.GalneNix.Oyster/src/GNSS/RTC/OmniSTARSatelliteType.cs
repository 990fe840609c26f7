namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// OmniSTAR's satellite type
    /// </summary>
    public enum OmniSTARSatelliteType
    {
        /// <summary>
        /// Auto lets the receiver choose the satellite; Custom uses FrequencyHz and DataRate.
        /// </summary>
        Auto,

        Custom,
    }
}
