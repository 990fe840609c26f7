namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// BD-960: Specifies a GNSS type
    /// </summary>
    public enum GNSSType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// GPS
        /// </summary>
        GPS = 1,

        /// <summary>
        /// SBAS
        /// </summary>
        SBAS = 2,

        /// <summary>
        /// GLONASS
        /// </summary>
        GLONASS = 3,

        /// <summary>
        /// Galileo
        /// </summary>
        Galileo = 4,

        /// <summary>
        /// QZSS
        /// </summary>
        QZSS = 5,

        /// <summary>
        /// BeiDou
        /// </summary>
        BeiDou = 6,

        /// <summary>
        /// OmniSTAR
        /// </summary>
        OmniSTAR = 7,
    }
}
