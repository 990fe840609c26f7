namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Source of the real-time corrections applied to a position.
    /// </summary>
    public enum CorrectionEngine
    {
        Unknown = 0,
        RTK = 1,
        SBAS = 2,
        OmniSTAR = 3,
        /// <summary>
        /// The RTX variants occupy the range starting at 10, so they are separate from the general
        /// engines. New RTX kinds belong in that block.
        /// </summary>
        RTX_Unknown = 10,
        RTX_Stinger = 11,
        RTX_xFill = 12,
        RTX_RAIN = 13,
        RTX_Standard = 14,
        RTX_Lite = 15,
        RTX_LiteL1 = 16,
    }
}
