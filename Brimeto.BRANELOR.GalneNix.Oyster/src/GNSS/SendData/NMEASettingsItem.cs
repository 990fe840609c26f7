namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData
{
    /// <summary>
    /// One NMEA sentence a receiver port should output, and how often.
    /// </summary>
    public class NMEASettingsItem
    {
        public enum NMEAType
        {
            GGA,
            GSA,
            GSV,
            VTG,
            RMC,
            ZDA,
            GST,
            GNS,
            GGK,
            GLL
        }

        public NMEASettingsItem(NMEAType type, double interval)
        {
            Type = type;
            Interval = interval;
        }

        public NMEAType Type { get; set; }

        /// <summary>
        /// Seconds between sentences.
        /// </summary>
        public double Interval { get; set; }
    }
}
