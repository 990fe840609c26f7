namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This enumeration defines units systems that calculations can be based on.
    /// </summary>
    public enum UnitSystem
    {
        /// <summary>
        /// Metric units, e.g. meters, kilometers.
        /// </summary>
        Metric,

        /// <summary>
        /// US units, e.g. feet, miles.
        /// </summary>
        US,
    }
}
