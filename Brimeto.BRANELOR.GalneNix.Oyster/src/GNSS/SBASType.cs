namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// BD-960: Specifies an SBAS type
    /// </summary>
    public enum SBASType
    {
        /// <summary>
        /// The SBAS system identifier reported by the receiver; 0 means none or unknown.
        /// </summary>
        Invalid = 0,
        WAAS = 1,
        EGNOS = 2,
        MSAS = 3,
        QZSS = 4,
        GAGAN = 5,
        SDCM = 6,
    }
}
