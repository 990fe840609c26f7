namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A BD-960 SV Track Frequency enumeration
    /// </summary>
    public enum SVBandType
    {
        /// <summary>
        /// Invalid
        /// </summary>
        None = 0,

        /// <summary>
        /// L1 tracking band
        /// </summary>
        L1,

        /// <summary>
        /// L2 tracking band
        /// </summary>
        L2,

        /// <summary>
        /// L5 tracking band
        /// </summary>
        L5,

        /// <summary>
        /// G1 tracking band
        /// </summary>
        G1,

        /// <summary>
        /// G2 tracking band
        /// </summary>
        G2,

        /// <summary>
        /// G3 tracking band
        /// </summary>
        G3,

        /// <summary>
        /// E1 tracking band
        /// </summary>
        E1,

        /// <summary>
        /// E5A tracking band
        /// </summary>
        E5A,

        /// <summary>
        /// E5B tracking band
        /// </summary>
        E5B,

        /// <summary>
        /// E5AB tracking band
        /// </summary>
        E5AB,

        /// <summary>
        /// E6 tracking band
        /// </summary>
        E6,

        /// <summary>
        /// The B1 Frequency
        /// </summary>
        B1,

        /// <summary>
        /// The B2 Frequency
        /// </summary>
        B2,

        /// <summary>
        /// The B3 Frequency
        /// </summary>
        B3,
    }
}
