namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This enumeration defines the ways an angle can be written.
    /// </summary>
    public enum AngleFormatOption
    {
        /// <summary>
        /// Decimal degrees, e.g. 45.50000000°.
        /// </summary>
        DecimalDegrees,

        /// <summary>
        /// Degrees and decimal minutes, e.g. 45° 30.000000'.
        /// </summary>
        DegreesMinutes,

        /// <summary>
        /// Degrees, minutes and decimal seconds, e.g. 45° 30' 15.0000".
        /// </summary>
        DegreesMinutesSeconds,

        /// <summary>
        /// Decimal gons.
        /// </summary>
        DecimalGons,

        /// <summary>
        /// Decimal radians.
        /// </summary>
        DecimalRadians,
    }
}
