using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.MGISSDK.Data.Common;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.DataCapture;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// What the collector is doing: nothing, averaging a point or vertex from positions, logging a
    /// track (Collected), or taking taps on the map as vertices (Digitized).
    /// </summary>
    public enum GeometryCaptureState
    {
        None,
        Averaging,
        Collected,
        Digitized
    }

    /// <summary>
    /// Captures the geometry of the form being edited, over the capture manager and the current
    /// position source: averaged points and vertices, tracks and points digitized on the map. The
    /// checkpoint is the form's own geometry: SetCheckPoint writes the vertices into the form, and
    /// RevertToLastCheckPoint goes back to them. Latitudes and longitudes are in radians, as 001's
    /// positions and coordinates hold them.
    /// </summary>
    public class GeometryCollector
    {
        private readonly CaptureManager _captureManager;
        private CaptureGeometry _geometry;
        private CollectedFeature _feature;
        private double? _requiredAccuracy;
        private bool _lastPositionUsed;

        public event EventHandler StateChanged;
        public event EventHandler InfoChanged;
        public event EventHandler PointDigitized;

        /// <summary>
        /// Raised when the vertices change.
        /// </summary>
        public event EventHandler GeometryChanged;

        public GeometryCollector(DataManager dataManager, IPositionSource positionSource, string gnssDataDirectory)
        {
            _captureManager = new CaptureManager(dataManager, positionSource, Log.Instance, gnssDataDirectory);
            _captureManager.PositionLogged += captureManager_PositionLogged;
            _captureManager.PositionLoggedPosition += captureManager_PositionLoggedPosition;
            GeometryType = GeometryType.Null;
            InfoText = string.Empty;
        }

        public IPositionSource PositionSource
        {
            set { _captureManager.PositionSource = value; }
        }

        public GeometryType GeometryType { get; private set; }

        public GeometryCaptureState State { get; private set; }

        public string InfoText { get; private set; }

        public bool InfoTextIsError { get; private set; }

        /// <summary>
        /// The accuracy positions must meet now; null once overridden or when the form asks none.
        /// </summary>
        public double? RequiredAccuracy
        {
            get { return _captureManager.RequiredAccuracy; }
        }

        /// <summary>
        /// While positions are being collected against a required accuracy.
        /// </summary>
        public bool AllowOverrideForRequiredAccuracy
        {
            get { return (State == GeometryCaptureState.Averaging || State == GeometryCaptureState.Collected) && RequiredAccuracy.HasValue; }
        }

        public bool ChangedSinceLastCheckPoint
        {
            get { return _geometry != null && _geometry.ChangedSinceLastCheckPoint; }
        }

        /// <summary>
        /// The vertices as [latitude, longitude, height], latitude and longitude in radians.
        /// </summary>
        public List<double[]> Vertices
        {
            get
            {
                var vertices = new List<double[]>();
                if (_geometry != null)
                {
                    foreach (Coordinate coordinate in _geometry.Geometry.GetCoordinates())
                    {
                        if (coordinate != Coordinate.Null)
                        {
                            vertices.Add(new[] { coordinate.Y, coordinate.X, coordinate.Z });
                        }
                    }
                }
                return vertices;
            }
        }

        /// <summary>
        /// Starts on the geometry of the form: its vertices so far are the checkpoint.
        /// </summary>
        public void Begin(CollectedFeature feature, FeatureType featureType)
        {
            EndState();
            if (_geometry != null)
            {
                _geometry.Changed -= geometry_Changed;
                _geometry.End();
            }
            _feature = feature;
            GeometryType = featureType.GeometryType;
            _requiredAccuracy = featureType.RequiredAccuracy;
            _captureManager.RequiredAccuracy = _requiredAccuracy;
            _geometry = _captureManager.StartGeometryCapture(GeometryType);
            if (feature.Geometry.Count > 0)
            {
                LoadVertices(feature.Geometry);
            }
            _geometry.SetCheckPoint();
            _geometry.Changed += geometry_Changed;
            SetInfo(string.Empty, false);
            OnGeometryChanged();
        }

        /// <summary>
        /// Averages a point from the positions to come, until it has as many as it needs.
        /// </summary>
        public void CollectPoint()
        {
            EndState();
            _geometry.StartAveragePoint();
            SetState(GeometryCaptureState.Averaging);
            ShowAveragingInfo();
        }

        /// <summary>
        /// Averages the next vertex of a line or area.
        /// </summary>
        public void CollectVertex()
        {
            CollectPoint();
        }

        /// <summary>
        /// Adds each position to come as a vertex, until EndState.
        /// </summary>
        public void StartTrack()
        {
            EndState();
            _geometry.StartTrack();
            SetState(GeometryCaptureState.Collected);
            SetInfo(string.Format("Tracking: {0} positions", 0), false);
        }

        /// <summary>
        /// Taps on the map become the point or the next vertices, until EndState.
        /// </summary>
        public void StartDigitizing()
        {
            EndState();
            SetState(GeometryCaptureState.Digitized);
            SetInfo("Tap the map to add a position", false);
        }

        /// <summary>
        /// A tap on the map while digitizing: the point, or the next vertex.
        /// </summary>
        public void Digitize(double latitude, double longitude)
        {
            if (State != GeometryCaptureState.Digitized)
            {
                return;
            }
            var position = new Wgs84Position(latitude, longitude, 0);
            if (GeometryType == GeometryType.Point)
            {
                _geometry.SetGISCoordinate(position);
            }
            else
            {
                _geometry.AddGISCoordinate(position);
            }
            if (PointDigitized != null)
            {
                PointDigitized(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The digitized point, or the last digitized vertex, dragged to another place.
        /// </summary>
        public void MoveDigitized(double latitude, double longitude)
        {
            var position = new Wgs84Position(latitude, longitude, 0);
            if (GeometryType == GeometryType.Point)
            {
                _geometry.SetGISCoordinate(position);
            }
            else
            {
                _geometry.ReplaceLastGISCoordinate(position);
            }
        }

        /// <summary>
        /// Ends what is going on: an averaged point keeps the positions it has, a track ends.
        /// </summary>
        public void EndState()
        {
            if (_geometry == null || State == GeometryCaptureState.None)
            {
                return;
            }
            var state = State;
            // The state is left first: ending a construction changes the geometry, whose handler
            // reads it.
            SetState(GeometryCaptureState.None);
            if (state == GeometryCaptureState.Averaging)
            {
                _geometry.EndAveragePoint();
            }
            else if (state == GeometryCaptureState.Collected)
            {
                _geometry.EndTrack();
            }
            _captureManager.RequiredAccuracy = _requiredAccuracy;
            SetInfo(string.Empty, false);
        }

        /// <summary>
        /// Lets positions of any accuracy into the point, vertex or track being collected.
        /// </summary>
        public void OverrideRequiredAccuracy()
        {
            _captureManager.RequiredAccuracy = null;
            SetInfo("Required accuracy overridden", false);
        }

        /// <summary>
        /// Removes every position of the geometry.
        /// </summary>
        public void Clear()
        {
            EndState();
            _geometry.ClearGeometry();
        }

        /// <summary>
        /// No geometry at all is valid (the form has none yet); otherwise a point needs its
        /// position, a line two vertices and an area three.
        /// </summary>
        public bool ValidateGeometry(out string message)
        {
            message = null;
            Geometry geometry = _geometry.Geometry;
            if (Vertices.Count == 0 || geometry.IsValid)
            {
                return true;
            }
            switch (GeometryType)
            {
                case GeometryType.Line:
                    message = string.Format("A line needs at least 2 positions; it has {0}.", Vertices.Count);
                    break;
                case GeometryType.Polygon:
                    message = string.Format("An area needs at least 3 positions; it has {0}.", Vertices.Count);
                    break;
                default:
                    message = "The point has no position.";
                    break;
            }
            return false;
        }

        /// <summary>
        /// Keeps the geometry as it is now: it becomes the form's geometry.
        /// </summary>
        public void SetCheckPoint()
        {
            _geometry.SetCheckPoint();
            _feature.Geometry = Vertices;
        }

        public void RevertToLastCheckPoint()
        {
            EndState();
            _geometry.RevertToLastCheckPoint();
        }

        private void LoadVertices(List<double[]> vertices)
        {
            var positions = new List<Wgs84Position>();
            foreach (double[] vertex in vertices)
            {
                positions.Add(new Wgs84Position(vertex[0], vertex[1], vertex.Length > 2 ? vertex[2] : 0));
            }
            if (GeometryType == GeometryType.Point)
            {
                _geometry.SetGISCoordinate(positions[0]);
            }
            else
            {
                _geometry.InsertGISCoordinates(positions);
            }
        }

        private void captureManager_PositionLogged(bool requiredAccuracyMet)
        {
            _lastPositionUsed = requiredAccuracyMet;
        }

        private void captureManager_PositionLoggedPosition(GnssPosition gnssPosition)
        {
            if (_geometry == null || State == GeometryCaptureState.None || State == GeometryCaptureState.Digitized)
            {
                return;
            }
            if (!_lastPositionUsed && RequiredAccuracy.HasValue)
            {
                SetInfo(string.Format(CultureInfo.CurrentCulture, "Accuracy {0:0.00} m is worse than the required {1:0.00} m",
                    gnssPosition.HorizontalAccuracy, RequiredAccuracy.Value), true);
                return;
            }
            if (State == GeometryCaptureState.Collected)
            {
                SetInfo(string.Format("Tracking: {0} positions", _captureManager.PositionsInCurrentGnssConstruction), false);
                return;
            }
            var point = _captureManager.CurrentGnssConstruction as AveragePointConstruction;
            if (point != null && point.GoodPositionsLogged >= point.GoodPositionsNeeded)
            {
                // Ending clears the info panel, so the capture buttons show again.
                EndState();
                Log.Instance.InfoFormat("Position averaged from {0} positions", point.GoodPositionsLogged);
                return;
            }
            ShowAveragingInfo();
        }

        private void ShowAveragingInfo()
        {
            var point = _captureManager.CurrentGnssConstruction as AveragePointConstruction;
            if (point != null)
            {
                SetInfo(string.Format("Averaging: {0} of {1} positions", point.GoodPositionsLogged, point.GoodPositionsNeeded), false);
            }
        }

        private void geometry_Changed(object sender, bool incremental)
        {
            OnGeometryChanged();
        }

        private void OnGeometryChanged()
        {
            if (GeometryChanged != null)
            {
                GeometryChanged(this, EventArgs.Empty);
            }
        }

        private void SetState(GeometryCaptureState state)
        {
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        private void SetInfo(string text, bool isError)
        {
            InfoText = text;
            InfoTextIsError = isError;
            if (InfoChanged != null)
            {
                InfoChanged(this, EventArgs.Empty);
            }
        }
    }
}
