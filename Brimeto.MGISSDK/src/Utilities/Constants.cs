/*
 * Fixed conversion factors, each named as target units per source unit, so a value in the source
 * unit is multiplied by the factor; for example, 10 meters times FeetPerMeter gives about 32.81
 * feet.
 */
namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Conversion factors for distance, area, angle and time, and other constant values.
    /// </summary>
    public static class Constants
    {
        // Distance
        public const double InchesPerFoot = 12d;
        /// <summary>
        /// Holds the same value as InchesPerFoot.
        /// </summary>
        public const double InchesPerFeet = 12d;
        public const double FeetPerYard = 3d;
        public const double YardsPerMile = 1760d;
        public const double FeetPerMile = 5280d;
        public const double MetersPerInch = 0.0254;
        public const double CentimetersPerMeter = 100d;
        public const double MetersPerKilometer = 1000d;
        /// <summary>
        /// Equals 1 / 0.3048, the inverse of the international foot's length in meters.
        /// </summary>
        public const double FeetPerMeter = 3.2808398950131235;
        /// <summary>
        /// Approximates 3937 / 1200, so it is slightly smaller than FeetPerMeter.
        /// </summary>
        public const double USSurveyFeetPerMeter = 3.28083333333;
        public const double NauticalMilesPerMeter = 0.0005399568034557236;
        public const double KilometersPerMeter = 0.001;
        public const double MillimetersPerMeter = 1000d;
        public const double NamibianMetersPerMeter = 0.999986403685;
        public const double FeetPerChain = 66d;
        public const double LinksPerChain = 100d;
        /// <summary>
        /// Equals FeetPerMeter / FeetPerChain, and LinksPerMeter below is this value times
        /// LinksPerChain.
        /// </summary>
        public const double ChainsPerMeter = 0.04970969537898672;
        public const double LinksPerMeter = 4.9709695378986725;
        public const double InchesPerMeter = 39.37007874015748;
        public const double YardsPerMeter = 1.0936132983377078;
        public const double MilesPerMeter = 0.000621371192237334;

        // Area
        public const double AcresPerSquareMeter = 0.000247105;
        /// <summary>
        /// The square of FeetPerMeter, since each side of a square meter is converted to feet.
        /// </summary>
        public const double SquareFeetPerSquareMeter = 10.763910416709724;
        public const double HectaresPerSquareMeter = 0.0001;
        public const double SquareKilometersPerSquareMeter = 1e-06;
        public const double SquareMilesPerSquareMeter = 3.861021585424459e-07;
        public const double SquareMetersPerSquareKilometer = 1e+06;
        public const double SquareFeetPerAcre = 43560d;

        // Angle
        public const double RadiansPerGon = 0.015707963267948967;
        /// <summary>
        /// RadiansPerGon is pi / 200 and this is 200 / pi, because a full circle is 400 gons.
        /// </summary>
        public const double GonsPerRadian = 63.66197723675813;
        public const double RadiansPerDegree = 0.017453292519943295;
        public const double DegreesPerRadian = 57.29577951308232;
        /// <summary>
        /// Pi / 3200, which treats a full circle as 6400 mils; MilsPerRadian is its inverse.
        /// </summary>
        public const double RadiansPerMil = 0.0009817477042468104;
        public const double MilsPerRadian = 1018.5916357881301;

        // Time
        public const double SecondsPerMinute = 60d;
        public const double MinutesPerHour = 60d;
        public const double SecondsPerHour = 3600d;
        public const double MilliSecondsPerSecond = 1000d;
        public const double HoursPerDay = 24d;
        public const double DaysPerWeek = 7d;
        public const double MinutesPerDegree = 60d;
        public const double SecondsPerDegree = 3600d;
        public const double HoursPerWeek = 168d;
        public const double MinutesPerWeek = 10080d;
        public const double MinutesPerDay = 1440d;
        public const double SecondsPerWeek = 604800d;
        public const double SecondsPerDay = 86400d;
        /// <summary>
        /// SecondsPerWeek (604800) times 1000.
        /// </summary>
        public const double MilliSecondsPerWeek = 6.048e+08;
        public const double MilliSecondsPerDay = 8.64e+07;
        public const double MilliSecondsPerHour = 3.6e+06;
        public const double MilliSecondsPerMinute = 60000d;

        // Earth
        public const double ApproxWorldRadius = 6.378388e+06;
        /// <summary>
        /// Equals ApproxWorldRadius because arc length is radius times angle, so one radian along
        /// the equator spans one radius; the next constant is its inverse, about 1.5678e-07.
        /// </summary>
        public const double MetersPerRadianAtEquator = 6.378388e+06;
        public const double RadiansPerMeterAtEquator = 1.5677942451917318e-07;

        // Speed
        public const double MetersPerSecondToKilometersPerHour = 3.6;

        // Symbols
        public const string DegreeSymbol = "°";
    }
}
