namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This enumeration defines units systems in which area can be based on.
    /// </summary>
    public enum AreaUnits
    {
        /// <summary>
        /// Square meters.
        /// </summary>
        SquareMeters,

        /// <summary>
        /// Square feet.
        /// </summary>
        SquareFeet,

        /// <summary>
        /// Square kilometers.
        /// </summary>
        SquareKilometers,

        /// <summary>
        /// Acres.
        /// </summary>
        Acres,
    }
}
