using System;
using System.Collections.Generic;
using Brimeto.MGISSDK.Geometries;
using Xunit;

namespace Tests.Sdk
{
    // Jobs 1 and 2: geodesic inverse/forward, distance/length/area, ECEF and the error ellipse.
    public class GeodesyTests
    {
        /// <summary>
        /// Minutes and seconds are added to |d| before the sign of d is applied, so Rad(-1, 30) is
        /// −1.5°. A d of 0 counts as positive, which is why southern latitudes are negated outside
        /// the call.
        /// </summary>
        static double Rad(double d, double m = 0, double s = 0) => Math.Sign(d == 0 ? 1 : d) * (Math.Abs(d) + m / 60 + s / 3600) * Math.PI / 180;

        // Vincenty's own test line, Flinders Peak to Buninyong: 54 972.271 m.
        static readonly double Lat1 = -Rad(37, 57, 3.72030), Lon1 = Rad(144, 25, 29.52440);
        /// <summary>
        /// Latitudes are negated because both points lie south of the equator.
        /// </summary>
        static readonly double Lat2 = -Rad(37, 39, 10.15610), Lon2 = Rad(143, 55, 35.38390);

        [Fact]
        public void InverseThenForwardOnTheEllipsoidReachesTheSecondPoint()
        {
            Ellipsoid ellipsoid = new Ellipsoid();
            Assert.True(ellipsoid.InverseOnEllipsoid(Lat1, Lon1, Lat2, Lon2, out double azimuth, out double back, out double distance));
            // Within 2 mm of the published distance.
            Assert.Equal(54972.271, distance, 0.002);
            Assert.Equal(Rad(306, 52, 5.37), azimuth, 1e-5);

            Assert.True(ellipsoid.ForwardOnEllipsoid(Lat1, Lon1, azimuth, distance, out double lat, out double lon, out double back2));
            // Going forward with the inverse's azimuth and distance must land within 1e-9 rad
            // (about 6 mm) of the second point. It must also give the same back azimuth.
            Assert.Equal(Lat2, lat, 1e-9);
            Assert.Equal(Lon2, lon, 1e-9);
            Assert.Equal(back, back2, 1e-7);
        }

        [Fact]
        public void ThreeDimensionalInverseAddsTheHeightDifference()
        {
            Ellipsoid ellipsoid = new Ellipsoid();
            ellipsoid.InverseOnEllipsoid(Lat1, Lon1, 0, Lat2, Lon2, 0, out _, out double vertical, out _, out _, out double flat);
            ellipsoid.InverseOnEllipsoid(Lat1, Lon1, 0, Lat2, Lon2, 1000, out _, out double up, out _, out _, out double slope);
            // At zero heights the 3D inverse gives the same horizontal distance as the 2D one.
            Assert.Equal(54972.271, flat, 0.002);
            Assert.True(slope > flat && up < vertical);
        }

        [Fact]
        public void DistanceLengthAndAreaOfGeometries()
        {
            Coordinate a = new Coordinate(Lon1, Lat1), b = new Coordinate(Lon2, Lat2);
            Assert.Equal(54972.271, DistanceAreaCalculator.DistanceBetween(a, b), 0.002);
            // The approximate distance only has to be within 100 m.
            Assert.Equal(54972.271, DistanceAreaCalculator.ApproximateDistanceBetween(a, b), 100.0);

            // A 0.001 rad square on the equator: sides of about 6.4 km.
            double d = 0.001, side = d * 6378388.0;
            // The ring repeats its first point, so the line has four sides. The tests assume a
            // radius of 6378388 m: perimeter 4 × 6378.388 ≈ 25513.55 m, area ≈ 40.68 km².
            List<Coordinate> ring = new List<Coordinate> { new Coordinate(0, 0), new Coordinate(d, 0), new Coordinate(d, d), new Coordinate(0, d), new Coordinate(0, 0) };
            Assert.Equal(4 * side, DistanceAreaCalculator.ApproximateGeometryLength(Geometry.Create(GeometryType.Line, ring)), 1.0);
            double area = DistanceAreaCalculator.ApproximatePolygonArea((PolygonGeometry)Geometry.Create(GeometryType.Polygon, ring));
            Assert.Equal(side * side, area, side * side * 1e-4);
            // Invalid geometries measure nothing.
            Assert.Equal(0, DistanceAreaCalculator.ApproximateGeometryLength(Geometry.Create(GeometryType.Line, new List<Coordinate> { a })));
        }

        [Fact]
        public void EcefRoundTripAndKnownPoints()
        {
            Wgs84Utilities.LLHToXYZ(0, 0, 0, out double x, out double y, out double z);
            // At latitude 0, longitude 0 the point lies on the X axis at the semi-major axis. At
            // the pole Z equals the semi-minor axis.
            Assert.Equal(Wgs84Utilities.Wgs84SemiMajorAxis, x, 1e-6);
            Assert.Equal(0, y, 1e-6);
            Wgs84Utilities.LLHToXYZ(Math.PI / 2, 0, 0, out x, out y, out z);
            Assert.Equal(Wgs84Utilities.Wgs84SemiMinorAxis, z, 1e-3);

            Wgs84Utilities.LLHToXYZ(Lat1, Lon1, 123.4, out x, out y, out z);
            Wgs84Utilities.XYZToLLH(x, y, z, out double lat, out double lon, out double h);
            // The round trip must hold to 1e-10 rad, and the height to 1 mm.
            Assert.Equal(Lat1, lat, 1e-10);
            Assert.Equal(Lon1, lon, 1e-10);
            Assert.Equal(123.4, h, 1e-3);
        }

        [Fact]
        public void CovarianceRotatesToNorthEastUpAndGivesTheErrorEllipse()
        {
            // At latitude 0, longitude 0 the ECEF X axis is up, Y is east and Z is north.
            double[,] cov = { { 9, 0, 0 }, { 0, 4, 0 }, { 0, 0, 1 } };
            // The result is ordered north, east, up: ECEF Z variance 1 goes to [0,0], Y variance 4
            // to [1,1] and X variance 9 to [2,2].
            double[,] neu = new double[3, 3];
            Wgs84Utilities.CovXYZToLLH(0, 0, cov, ref neu);
            Assert.Equal(1, neu[0, 0], 1e-9);
            Assert.Equal(4, neu[1, 1], 1e-9);
            Assert.Equal(9, neu[2, 2], 1e-9);

            Wgs84Utilities.ComputeErrorEllipse(neu, out double orientation, out double major, out double minor);
            // Only the horizontal 2×2 block counts. The axes are sqrt(4) = 2 along east and
            // sqrt(1) = 1 along north.
            Assert.Equal(2, major, 1e-9);
            Assert.Equal(1, minor, 1e-9);
            Assert.Equal(0, orientation, 1e-9);

            // A north/east covariance tilts the ellipse: the major axis points 22.5 degrees east of north,
            // which is 112.5 degrees clockwise from east (orientation lies in [0, pi)).
            Wgs84Utilities.ComputeErrorEllipse(new double[,] { { 2, 0.5, 0 }, { 0.5, 1, 0 }, { 0, 0, 1 } }, out orientation, out major, out minor);
            // The eigenvalues of [[2, 0.5], [0.5, 1]] are 1.5 ± sqrt(0.25 + 0.25), and the axes
            // are their square roots.
            Assert.Equal(Math.Sqrt(1.5 + Math.Sqrt(0.5)), major, 1e-9);
            Assert.Equal(Math.Sqrt(1.5 - Math.Sqrt(0.5)), minor, 1e-9);
            Assert.Equal(5 * Math.PI / 8, orientation, 1e-9);
        }
    }
}
