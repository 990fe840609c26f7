using System;
using System.IO;

using Brimeto.MGISSDK.Data.Common;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.DataCapture;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Xunit;

namespace Tests.Capture
{
    /// <summary>A position source the test feeds by hand (degrees in, radians out).</summary>
    class FedSource : PositionSourceBase
    {
        public override string ReceiverIdentification { get { return "fed"; } }
        public override void Connect() { }
        public override void Disconnect() { }

        public void Feed(double latDeg, double lonDeg, double accuracy, double height = 10)
        {
            // Latitude and longitude go in as radians; the tests read them back as Coordinate Y
            // and X.
            GnssPosition p = new GnssPosition(latDeg * Math.PI / 180, lonDeg * Math.PI / 180, height);
            p.HorizontalAccuracy = accuracy;
            p.VerticalAccuracy = accuracy;
            OnReceivingPositionsChanged(true);
            OnNewPosition(p);
        }
    }

    public class CaptureTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own source and job, and
        /// its first fed position is the session's first.
        /// </summary>
        readonly FedSource _source = new FedSource();
        readonly DataManager _data = new DataManager();
        readonly CaptureManager _capture;
        readonly Job _job = new Job();

        public CaptureTests()
        {
            _capture = new CaptureManager(_data, _source, Log.Instance, Path.GetTempPath());
            // Opened so the positions taken during capture are stored in _job, which the tests
            // count.
            _data.OpenJob(_job);
        }

        static double Deg(double radians) { return radians * 180 / Math.PI; }

        /// <summary>
        /// InverseOnEllipsoid takes latitude before longitude (Y, then X) in radians. It gives the
        /// distance in metres and the forward azimuth from a to b in radians, clockwise from north.
        /// </summary>
        static double Distance(Coordinate a, Coordinate b, out double azimuth)
        {
            double back, distance;
            new Ellipsoid().InverseOnEllipsoid(a.Y, a.X, b.Y, b.X, out azimuth, out back, out distance);
            return distance;
        }

        [Fact]
        public void AveragedPointUsesOnlyPositionsMeetingTheRequiredAccuracyUnlessOverridden()
        {
            _capture.RequiredAccuracy = 1.0;
            CaptureGeometry point = _capture.StartGeometryCapture(GeometryType.Point);
            point.StartAveragePoint();
            AveragePointConstruction average = (AveragePointConstruction)_capture.CurrentGnssConstruction;

            _source.Feed(40, 5, 0.5);                 // the session's first position is discarded
            for (int i = 0; average.GoodPositionsLogged < average.GoodPositionsNeeded; i++)
                _source.Feed(40 + (i % 2) * 0.0002, 5, 0.5);
            _source.Feed(41, 5, 3.0);                 // worse than required: not used
            // The loop stops at five good positions (40, 40.0002, 40, 40.0002, 40), and the 3.0
            // one is not counted.
            Assert.Equal(5, point.GnssConstructionPositionCount);

            _capture.RequiredAccuracy = null;         // the override lets it through
            _source.Feed(40.0008, 5, 3.0);
            point.EndAveragePoint();
            point.End();

            Assert.Equal(6, average.GoodPositionsLogged);
            // The five good positions, the refused one and the last: a position too poor to
            // average is still stored.
            Assert.Equal(7, _job.Positions.Count);    // every position after the first is stored
            Coordinate c = ((PointGeometry)point.Geometry).Coordinate;
            Assert.Equal(40.0002, Deg(c.Y), 9);       // (3 x 40 + 2 x 40.0002 + 40.0008) / 6
            // Error of the mean of independent positions: sqrt(5 x 0.5^2 + 3^2) / 6 = sqrt(10.25)
            // / 6, about 0.534.
            Assert.Equal(Math.Sqrt(5 * 0.25 + 9) / 6, point.FeatureAccuracy.HorizontalAccuracy.Value, 9);
        }

        [Fact]
        public void TrackBuildsALineAsPositionsArrive()
        {
            CaptureGeometry line = _capture.StartGeometryCapture(GeometryType.Line);
            int changes = 0;
            line.Changed += (s, incremental) => changes++;
            line.StartTrack();
            // Dropped as the session's first position, so three feeds give two vertices.
            _source.Feed(40, 5, 1);
            _source.Feed(40, 5, 1);
            _source.Feed(40.001, 5, 1);
            Assert.Equal(2, ((LineGeometry)line.Geometry).Coordinates.Count);
            _source.Feed(40.002, 5.001, 1);
            line.EndTrack();

            Assert.False(line.IsInProgress);
            Assert.Equal(3, ((LineGeometry)line.Geometry).Coordinates.Count);
            Assert.Equal(4, changes);                 // three positions and the close
        }

        [Fact]
        public void PolygonByVerticesRevertsToCheckpoint()
        {
            _capture.RequiredAccuracy = 2.0;
            CaptureGeometry polygon = _capture.StartGeometryCapture(GeometryType.Polygon);
            foreach (double[] v in new[] { new[] { 40, 5.0 }, new[] { 40.001, 5.0 }, new[] { 40.001, 5.001 } })
            {
                _source.Feed(v[0], v[1], 1);
                Assert.Equal(AddPointResult.Succeeded, polygon.AddSinglePoint());
            }
            // The checkpoint holds the three vertices. The failed add changes nothing, and the
            // fourth vertex is what the revert drops.
            polygon.SetCheckPoint();
            _source.Feed(40, 5.001, 5);
            Assert.Equal(AddPointResult.FailedBadAccuracy, polygon.AddSinglePoint());
            _source.Feed(40, 5.001, 1);
            Assert.Equal(AddPointResult.Succeeded, polygon.AddSinglePoint());
            Assert.Equal(4, ((PolygonGeometry)polygon.Geometry).Coordinates.Count);
            Assert.True(polygon.ChangedSinceLastCheckPoint);

            polygon.RevertToLastCheckPoint();

            Assert.Equal(3, ((PolygonGeometry)polygon.Geometry).Coordinates.Count);
            Assert.True(polygon.Geometry.IsValid);
        }

        [Fact]
        public void BearingDistanceOffsetMovesTheAveragedPoint()
        {
            CaptureGeometry point = _capture.StartGeometryCapture(GeometryType.Point);
            point.StartAveragePoint();
            _source.Feed(40, 5, 1);
            _source.Feed(40, 5, 1);
            point.SetPointOffset(Math.PI / 2, 0, 100, 0, -2, 0);   // 100 m east, 2 m down, while open
            _source.Feed(40, 5, 1);
            point.EndAveragePoint();

            Assert.False(point.IsInProgress);
            Coordinate c = ((PointGeometry)point.Geometry).Coordinate;
            double azimuth;
            Assert.Equal(100, Distance(new Coordinate(5 * Math.PI / 180, 40 * Math.PI / 180), c, out azimuth), 6);
            Assert.Equal(Math.PI / 2, azimuth, 6);
            // The fed height of 10 less the 2 m downward offset.
            Assert.Equal(8, c.Z, 9);
        }

        [Fact]
        public void OffsetLineRunsBesideTheTrack()
        {
            CaptureGeometry line = _capture.StartGeometryCapture(GeometryType.Line);
            line.StartOffsetLine(5, 0, 0, 0, true);
            line.StartTrack();
            // Dropped as the session's first position; the loop's three feeds give the vertices at
            // 40, 40.001 and 40.002.
            _source.Feed(40, 5, 1);
            for (int i = 0; i < 3; i++)
                _source.Feed(40 + i * 0.001, 5, 1);    // walking north
            line.EndTrack();
            line.EndOffsetLine();

            CoordinateCollection vertices = ((LineGeometry)line.Geometry).Coordinates;
            Assert.Equal(3, vertices.Count);
            for (int i = 0; i < 3; i++)
            {
                double azimuth;
                Coordinate walked = new Coordinate(5 * Math.PI / 180, (40 + i * 0.001) * Math.PI / 180);
                Assert.Equal(5, Distance(walked, vertices[i], out azimuth), 6);
                Assert.Equal(Math.PI / 2, azimuth, 4);  // right of north is east
            }
        }

        [Fact]
        public void ManualCoordinatesAndReverseOrder()
        {
            CaptureGeometry point = _capture.StartGeometryCapture(GeometryType.Point);
            Wgs84Position typed = new Wgs84Position(0.7, 0.1, 12);
            typed.HorizontalAccuracy = 2;
            typed.VerticalAccuracy = 3;
            point.SetGISCoordinate(typed);
            // Compared exactly: the typed position is already in radians and needs no conversion.
            Assert.Equal(0.7, ((PointGeometry)point.Geometry).Coordinate.Y);
            Assert.Equal(2, point.FeatureAccuracy.HorizontalAccuracy.Value, 9);
            Assert.Equal(3, point.FeatureAccuracy.VerticalAccuracy.Value, 9);

            CaptureGeometry line = _capture.StartGeometryCapture(GeometryType.Line);
            line.AddGISCoordinate(new Wgs84Position(0.7, 0.1, 0));
            line.StartReverseOrder();
            _source.Feed(Deg(0.7001), Deg(0.1), 1);
            line.AddSinglePoint();
            _source.Feed(Deg(0.7002), Deg(0.1), 1);
            line.AddSinglePoint();
            line.EndReverseOrder();

            CoordinateCollection vertices = ((LineGeometry)line.Geometry).Coordinates;
            // The typed vertex stays first, and the two added in reverse order come in the
            // opposite order. Their Y is rounded because it went through Deg and back to radians.
            Assert.Equal(new[] { 0.7, 0.7002, 0.7001 }, new[] { vertices[0].Y, Math.Round(vertices[1].Y, 9), Math.Round(vertices[2].Y, 9) });
        }

        [Fact]
        public void CaptureRefusesOutOfOrderSteps()
        {
            CaptureGeometry point = _capture.StartGeometryCapture(GeometryType.Point);
            // Assert.Throws matches the exact type, so a subclass of Exception would fail these
            // checks.
            Assert.Throws<Exception>(() => point.StartOffsetLine(5, 0, 0, 0, true));
            Assert.Throws<Exception>(() => point.StartReverseOrder());
            point.StartAveragePoint();
            // End is refused while the average is still open.
            Assert.Throws<ApplicationException>(() => point.End());
            CaptureGeometry line = _capture.StartGeometryCapture(GeometryType.Line);
            Assert.Throws<Exception>(() => line.StartTrack());
        }

        [Fact]
        public void ClearGeometryLeavesReverseOrderSoCaptureGoesOn()
        {
            CaptureGeometry line = _capture.StartGeometryCapture(GeometryType.Line);
            line.StartReverseOrder();
            // Clearing also ends reverse order, so the next point is added in the usual way.
            line.ClearGeometry();
            _source.Feed(40, 5, 1);

            Assert.Equal(AddPointResult.Succeeded, line.AddSinglePoint());
            Assert.Single(((LineGeometry)line.Geometry).Coordinates);
        }
    }
}
