using System;
using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// The vertices of its parts moved sideways: each vertex moves the offset distance at right
    /// angles to the path's direction there (the mean of the directions in and out; a polygon's
    /// first and last vertices are neighbours), and up by the vertical distance. A lone vertex has
    /// no direction and only moves up.
    /// </summary>
    public class PathConstruction : CompoundConstruction
    {
        private bool _isPolygon;
        private double _horizontalDistance;
        private double _horizontalAccuracy;
        private double _verticalDistance;
        private double _verticalAccuracy;
        private bool _leftSide;

        public PathConstruction(bool isPolygon)
        {
            _isPolygon = isPolygon;
        }

        public void SetPerpendicularOffset(double horizontalDistance, double horizontalAccuracy, double verticalDistance, double verticalAccuracy, bool leftSide)
        {
            _horizontalDistance = horizontalDistance;
            _horizontalAccuracy = horizontalAccuracy;
            _verticalDistance = verticalDistance;
            _verticalAccuracy = verticalAccuracy;
            _leftSide = leftSide;
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.Path; }
        }

        public override void Recalculate()
        {
            OutputPositions.Clear();
            List<Wgs84Position> vertices = GetInputPositions();
            int n = vertices.Count;
            for (int i = 0; i < n; i++)
            {
                int previous = i > 0 ? i - 1 : (_isPolygon ? n - 1 : -1);
                int next = i < n - 1 ? i + 1 : (_isPolygon ? 0 : -1);
                double? azimuthIn = previous >= 0 && previous != i ? AzimuthBetween(vertices[previous], vertices[i]) : null;
                double? azimuthOut = next >= 0 && next != i ? AzimuthBetween(vertices[i], vertices[next]) : null;

                double distance = _horizontalDistance;
                double direction = 0;
                if (azimuthIn.HasValue && azimuthOut.HasValue)
                    direction = Math.Atan2(Math.Sin(azimuthIn.Value) + Math.Sin(azimuthOut.Value), Math.Cos(azimuthIn.Value) + Math.Cos(azimuthOut.Value));
                else if (azimuthIn.HasValue || azimuthOut.HasValue)
                    direction = (azimuthIn ?? azimuthOut).Value;
                else
                    distance = 0;

                double side = _leftSide ? direction - Math.PI / 2 : direction + Math.PI / 2;
                OutputPositions.Add(Offset(vertices[i], side, 0, distance, _horizontalAccuracy, _verticalDistance, _verticalAccuracy));
            }
        }
    }
}
