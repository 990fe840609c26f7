using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// Offsets the point of its part by a bearing (radians from north) and horizontal distance, and
    /// by a vertical distance (metres, up).
    /// </summary>
    public class BearingDistanceConstruction : CompoundConstruction
    {
        private double _bearing;
        private double _bearingAccuracy;
        private double _horizontalDistance;
        private double _horizontalAccuracy;
        private double _verticalDistance;
        private double _verticalAccuracy;

        /// <summary>
        /// Values are stored as given, with no range checks.
        /// </summary>
        public BearingDistanceConstruction(double bearing, double bearingAccuracy, double horizontalDistance, double horizontalAccuracy, double verticalDistance, double verticalAccuracy)
        {
            _bearing = bearing;
            _bearingAccuracy = bearingAccuracy;
            _horizontalDistance = horizontalDistance;
            _horizontalAccuracy = horizontalAccuracy;
            _verticalDistance = verticalDistance;
            _verticalAccuracy = verticalAccuracy;
        }

        public override bool IsSinglePosition
        {
            get { return true; }
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.BearingDistance; }
        }

        public override void Recalculate()
        {
            // Cleared first so that repeated recalculation replaces the outputs rather than
            // appending to them. No inputs gives no outputs.
            OutputPositions.Clear();
            foreach (Wgs84Position position in GetInputPositions())
            {
                // Each input gives exactly one output, in input order. Every input is moved by the
                // same bearing, distances and accuracies.
                OutputPositions.Add(Offset(position, _bearing, _bearingAccuracy, _horizontalDistance, _horizontalAccuracy, _verticalDistance, _verticalAccuracy));
            }
        }
    }
}
