using System;
using System.Collections.Generic;

using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A construction made of other constructions, in the order they were added. Plain compound
    /// output is its parts' output one after another. Recalculate uses the parts' current output;
    /// it does not recalculate the parts.
    /// </summary>
    public class CompoundConstruction : Construction
    {
        private static readonly Ellipsoid _ellipsoid = new Ellipsoid();
        private List<Construction> _constructions = new List<Construction>();

        public CompoundConstruction()
        {
        }

        protected List<Construction> Constructions
        {
            get { return _constructions; }
        }

        public void AddConstruction(Construction construction)
        {
            _constructions.Add(construction);
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.Compound; }
        }

        public override void Recalculate()
        {
            OutputPositions.Clear();
            OutputPositions.AddRange(GetInputPositions());
        }

        /// <summary>
        /// The output of all parts, in order.
        /// </summary>
        protected List<Wgs84Position> GetInputPositions()
        {
            List<Wgs84Position> positions = new List<Wgs84Position>();
            foreach (Construction construction in _constructions)
            {
                positions.AddRange(construction.OutputPositions);
            }
            return positions;
        }

        /// <summary>
        /// The position reached from a position by going a horizontal distance along an azimuth
        /// (radians) on the WGS84 ellipsoid and a vertical distance up. The accuracies of the
        /// offsets add to the position's accuracy as independent errors.
        /// </summary>
        protected static Wgs84Position Offset(Wgs84Position from, double azimuth, double azimuthAccuracy, double horizontalDistance, double horizontalAccuracy, double verticalDistance, double verticalAccuracy)
        {
            double latitude = from.Latitude, longitude = from.Longitude, backAzimuth;
            if (horizontalDistance != 0)
                _ellipsoid.ForwardOnEllipsoid(from.Latitude, from.Longitude, azimuth, horizontalDistance, out latitude, out longitude, out backAzimuth);

            Wgs84Position position = new Wgs84Position(latitude, longitude, from.Height + verticalDistance);
            double azimuthError = horizontalDistance * azimuthAccuracy;
            if (from.HorizontalAccuracy.HasValue)
                position.HorizontalAccuracy = Math.Sqrt(from.HorizontalAccuracy.Value * from.HorizontalAccuracy.Value + horizontalAccuracy * horizontalAccuracy + azimuthError * azimuthError);
            if (from.VerticalAccuracy.HasValue)
                position.VerticalAccuracy = Math.Sqrt(from.VerticalAccuracy.Value * from.VerticalAccuracy.Value + verticalAccuracy * verticalAccuracy);
            return position;
        }

        /// <summary>
        /// Azimuth (radians) from one position to another, or null where they coincide.
        /// </summary>
        protected static double? AzimuthBetween(Wgs84Position from, Wgs84Position to)
        {
            double forwardAzimuth, backAzimuth, distance;
            if (!_ellipsoid.InverseOnEllipsoid(from.Latitude, from.Longitude, to.Latitude, to.Longitude, out forwardAzimuth, out backAzimuth, out distance) || distance == 0)
                return null;
            return forwardAzimuth;
        }
    }
}
