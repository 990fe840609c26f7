namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This enumeration defines units systems in which distance can be based on.
    /// </summary>
    public enum DistanceUnits
    {
        /// <summary>
        /// Meters.
        /// </summary>
        Meters,

        /// <summary>
        /// Feet.
        /// </summary>
        Feet,

        /// <summary>
        /// Inches.
        /// </summary>
        Inches,

        /// <summary>
        /// Yards.
        /// </summary>
        Yards,

        /// <summary>
        /// Kilometers.
        /// </summary>
        Kilometers,

        /// <summary>
        /// Miles.
        /// </summary>
        Miles,

        /// <summary>
        /// Nautical miles.
        /// </summary>
        NauticalMiles,

        /// <summary>
        /// Survey feet.
        /// </summary>
        USSurveyFeet,

        /// <summary>
        /// Millimeters.
        /// </summary>
        Millimeters,

        /// <summary>
        /// Namibian Meters.
        /// </summary>
        NamibianMeters,

        /// <summary>
        /// Chains.
        /// </summary>
        Chains,

        /// <summary>
        /// Links.
        /// </summary>
        Links,

        /// <summary>
        /// Centimeters.
        /// </summary>
        Centimeters,
    }
}
