using System;
using Brimeto.MGISSDK.CoordinateSystems;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Sdk
{
    // Coordinate systems, converters and the transform through the csiblib stand-in.
    public class CoordinateSystemTests : EnUsCulture
    {
        static double Deg(double degrees) => degrees * Math.PI / 180;

        // A CSIB for the stand-in: its first 4 bytes hold the whole length.
        static byte[] Csib(params byte[] payload)
        {
            // Csib(1, 2, 3) gives 7 bytes: the Int32 7 in machine byte order, then 1, 2, 3.
            byte[] csib = new byte[4 + payload.Length];
            BitConverter.GetBytes(csib.Length).CopyTo(csib, 0);
            payload.CopyTo(csib, 4);
            return csib;
        }

        [Fact]
        public void ConverterFormatsParsesAndTransformsThroughTheSystem()
        {
            using CoordinateSystem system = new CoordinateSystem("U:Site", Csib(1, 2, 3));
            // The name keeps only the text after the colon.
            Assert.Equal("Site", system.Name);
            Assert.True(system.IsValid);
            Assert.True(system.IsLatitudeLongitudeSystem);
            Assert.Equal("Latitude/Longitude", system.Description);

            CoordinateConverter converter = new CoordinateConverter(system);
            Coordinate wgs84 = new Coordinate(Deg(-122.6), Deg(45.5), 100);
            // Coordinates are held in radians, X longitude and Y latitude. The text puts latitude
            // first, with 8 decimals and the height to 3.
            Assert.Equal("45.50000000°N, 122.60000000°W, 100.000 m", converter.TransformAndFormat(wgs84));

            Coordinate parsed = converter.ParseAndTransform("45.5°N, 122.6°W, 100 m");
            Assert.Equal(wgs84.X, parsed.X, 1e-12);
            Assert.Equal(wgs84.Y, parsed.Y, 1e-12);
            Assert.Equal(100, parsed.Z, 1e-9);

            Coordinate display = converter.FromWgs84(wgs84);
            // For a latitude/longitude system the display values are degrees. They are rounded to
            // 9 places to absorb conversion error.
            Assert.Equal(new Coordinate(-122.6, 45.5, 100), new Coordinate(Math.Round(display.X, 9), Math.Round(display.Y, 9), display.Z));
            Coordinate back = converter.ToWgs84(display);
            Assert.Equal(wgs84.Y, back.Y, 1e-12);
        }

        [Fact]
        public void DefaultSystemTakesTheEmptyCsibAndAlsoTransforms()
        {
            using CoordinateSystem system = new CoordinateSystem();
            Assert.Equal(CoordinateSystem.LatitudeLongitudeSystemName, system.Name);
            Assert.True(system.IsSystem);
            Coordinate c = new Coordinate(0.1, 0.2, 3);
            Assert.Equal(c, system.TransformToWgs84(system.TransformFromWgs84(c)));
            // The using declaration disposes again, so a second Dispose must not throw.
            system.Dispose();
        }

        [Fact]
        public void SystemWithAMalformedCsibRefusesToTransform()
        {
            using CoordinateSystem system = new CoordinateSystem("S:Bad", new byte[] { 2, 0, 0, 0 });
            // The length field says 2 while the array holds 4 bytes, so the system is not valid.
            Assert.False(system.IsValid);
            Assert.Throws<NullReferenceException>(() => system.TransformFromWgs84(new Coordinate(0.1, 0.2, 3)));
        }

        [Fact]
        public void ConverterWithoutSystemReadsYThenXAndRejectsBadText()
        {
            CoordinateConverter converter = new CoordinateConverter(null);
            // Without a system, the first value is read as Y and the second as X. A single value
            // gives Coordinate.Null.
            Coordinate c = converter.Parse("45.5, -122.6");
            Assert.Equal(Deg(45.5), c.Y, 1e-12);
            Assert.Equal(Deg(-122.6), c.X, 1e-12);
            Assert.False(c.HasZ);
            Assert.Equal(Coordinate.Null, converter.Parse("45.5"));
            Assert.False(converter.TryParseY("north"));

            converter.FormatXBeforeY = true;
            converter.DigitsOfPrecision = 2;
            converter.ShowUnits = false;
            // Two decimals, X first, and no degree signs because units are off.
            Assert.Equal("122.60W, 45.50N", converter.Format(new Coordinate(Deg(-122.6), Deg(45.5))));
            // A null coordinate formats as the empty string.
            Assert.Equal("", converter.Format(Coordinate.Null));
        }
    }
}
