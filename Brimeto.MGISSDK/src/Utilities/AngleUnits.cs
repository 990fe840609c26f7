namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This enumeration defines units in which angles can be expressed.
    /// </summary>
    public enum AngleUnits
    {
        /// <summary>
        /// Radians.
        /// </summary>
        Radians,

        /// <summary>
        /// Degrees.
        /// </summary>
        Degrees,

        /// <summary>
        /// Gons.
        /// </summary>
        Gons,
    }
}
