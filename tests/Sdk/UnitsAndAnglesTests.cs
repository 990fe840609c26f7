using System;
using System.Globalization;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Sdk
{
    // Runs a test class under en-US, so number formats and the resource symbols are fixed.
    public abstract class EnUsCulture : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so it captures the culture
        /// before en-US replaces it.
        /// </summary>
        private readonly CultureInfo _previous = CultureInfo.CurrentCulture;
        protected EnUsCulture() { CultureInfo.CurrentCulture = new CultureInfo("en-US"); }
        public void Dispose() { CultureInfo.CurrentCulture = _previous; }
    }

    // Jobs 4 and 5: distance units, and latitude/longitude format and parse.
    public class UnitsAndAnglesTests : EnUsCulture
    {
        static double Deg(double degrees) => degrees * Math.PI / 180;

        [Fact]
        public void DistancesFormatAndParseWithResourceSymbols()
        {
            // 1234.5 m shows as kilometres with one decimal. 2414 m is 1.49998 mi, which rounds to
            // 1.5.
            Assert.Equal("1.2 km", DistanceConverter.Format(1234.5, UnitSystem.Metric));
            Assert.Equal("1.5 mi", DistanceConverter.Format(2414.0, UnitSystem.US));
            // A US survey foot is 1200/3937 m, about 3.2808333 ft per metre. The last two
            // arguments add the unit symbol.
            Assert.Equal("12.35 ftUS", DistanceConverter.Format(12.345 / 3.28083333333, DistanceUnits.USSurveyFeet, 2, true, true));
            // The "ft" in the text overrides the Meters default and uses the international foot
            // (0.3048 m).
            Assert.Equal(12 / 3.2808398950131235, DistanceConverter.Parse("12 ft", DistanceUnits.Meters), 1e-12);
            Assert.Equal(DistanceUnits.Feet.ToString(), DistanceConverter.FormatUnitsDescription(DistanceUnits.Feet));
            Assert.Equal(UnitSystem.US, DistanceConverter.ToUnitSystem(DistanceUnits.Chains));
            Assert.Equal(UnitSystem.Metric, DistanceConverter.ToUnitSystem(DistanceUnits.NamibianMeters));
        }

        /// <summary>
        /// Below 1 m the result is whole centimetres, but zero stays "0 m". From 1 m it is metres
        /// with one decimal, and 999.6 rounds up into "1.0 km".
        /// </summary>
        [Theory]
        [InlineData(0.0, "0 m")]
        [InlineData(0.074, "7 cm")]
        [InlineData(0.453, "45 cm")]
        [InlineData(-2.345, "-2.3 m")]
        [InlineData(999.6, "1.0 km")]
        public void MetricFormatPicksUnitsAndFiguresByMagnitude(double meters, string text)
        {
            Assert.Equal(text, DistanceConverter.Format(meters, UnitSystem.Metric));
        }

        [Fact]
        public void DistanceParseRulesAndErrors()
        {
            DistanceConverter feet = new DistanceConverter(DistanceUnits.Feet);
            // A bare number takes the converter's units, and an explicit unit overrides them. The
            // US system parses bare numbers as international feet.
            Assert.Equal(5 / 3.2808398950131235, feet.Parse("5"), 1e-12);
            Assert.Equal(5000, feet.Parse("5km"), 1e-9);
            Assert.Equal(5 / 3.2808398950131235, new DistanceConverter(UnitSystem.US).Parse("5"), 1e-12);
            // An unknown unit or a word gives NaN rather than an exception.
            Assert.True(double.IsNaN(feet.Parse("5 furlongs")));
            Assert.True(double.IsNaN(feet.Parse("five")));
            Assert.Equal(1234.567, feet.Parse(DistanceConverter.Format(1234.567, DistanceUnits.Feet)), 1e-3);
        }

        [Fact]
        public void LatitudeAndLongitudeFormatAndParseWithHemispheres()
        {
            LatitudeConverter latitude = new LatitudeConverter();
            // The default is 8 decimal degrees, and the sign becomes the hemisphere letter.
            Assert.Equal("45.50000000°S", latitude.Format(Deg(-45.5)));
            Assert.Equal(Deg(-45.5), latitude.Parse("45.5°S"), 1e-12);

            LongitudeConverter longitude = new LongitudeConverter(AngleFormatOption.DegreesMinutesSeconds);
            double angle = -Deg(122 + 36 / 60.0 + 15.5 / 3600);
            Assert.Equal("122° 36' 15.5000\"W", longitude.Format(angle));
            Assert.Equal(angle, longitude.Parse("122° 36' 15.5000\"W"), 1e-12);
            // Spaces may replace the symbols, and the hemisphere letter may be lower case. Without
            // a hemisphere the angle is positive.
            Assert.Equal(angle, longitude.Parse("122 36 15.5 w"), 1e-12);
            Assert.Equal(-angle, longitude.Parse("122°36'15.5\""), 1e-12);
        }

        [Fact]
        public void AngleFormatOptionsAndUnitsStayInStep()
        {
            // 59.99999" rounds to 60.0000 and carries into 1', so the seconds never show as 60.
            Assert.Equal("0° 1' 0.0000\"N", LatitudeConverter.Format(Deg(59.99999 / 3600), AngleFormatOption.DegreesMinutesSeconds));
            Assert.Equal("10° 30.500000'E", LongitudeConverter.Format(Deg(10 + 30.5 / 60), AngleFormatOption.DegreesMinutes));
            // Radians keep the minus sign instead of a hemisphere and show 10 decimals.
            Assert.Equal("-0.5000000000", LatitudeConverter.Format(-0.5, AngleFormatOption.DecimalRadians));
            // There are 400 grad in a circle, so π/4 is 50 grad.
            Assert.Equal("50.0000 grad", AngleConverter.Format(Math.PI / 4, AngleFormatOption.DecimalGons, 4, true, true));

            LatitudeConverter gons = new LatitudeConverter(AngleUnits.Gons);
            // Choosing gons also selects the gon format. Setting the format to radians switches
            // Units back, so the two always agree.
            Assert.Equal(AngleFormatOption.DecimalGons, gons.FormatOption);
            Assert.Equal(Math.PI / 4, gons.Parse("50"), 1e-12);
            Assert.Equal(-Math.PI / 4, gons.Parse("50 grad S"), 1e-12);
            Assert.Equal(50, gons.FromRadians(Math.PI / 4), 1e-12);
            gons.FormatOption = AngleFormatOption.DecimalRadians;
            Assert.Equal(AngleUnits.Radians, gons.Units);
            Assert.Equal(0.25, gons.Parse("0.25"), 1e-12);
            Assert.Equal(0.25, gons.Parse("0.25 rad"), 1e-12);
        }

        [Theory]
        [InlineData("")]
        [InlineData("N")]
        [InlineData("12.5 N S")]
        [InlineData("12 60 N")]
        [InlineData("12x N")]
        [InlineData("1 2 3 4")]
        public void LatitudeTextThatIsNoAngleParsesAsNaN(string text)
        {
            // Each case breaks one rule: no number, a hemisphere only, two hemispheres, 60
            // minutes, junk after a number, or more than three parts.
            Assert.True(double.IsNaN(new LatitudeConverter().Parse(text)));
        }
    }
}
