using System;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A point typed in (radians and metres); its horizontal accuracy combines the latitude and
    /// longitude accuracies.
    /// </summary>
    public class ManualPointConstruction : Construction
    {
        private Wgs84Position _position;

        public ManualPointConstruction(double latitude, double latitudeAccuracy, double longitude, double longitudeAccuracy, double height, double heightAccuracy)
        {
            // Built once here, so recalculation never changes the point.
            _position = new Wgs84Position(latitude, longitude, height);
            // Root-sum-square of the two accuracies: 3 and 4 give 5.
            _position.HorizontalAccuracy = Math.Sqrt(latitudeAccuracy * latitudeAccuracy + longitudeAccuracy * longitudeAccuracy);
            _position.VerticalAccuracy = heightAccuracy;
        }

        public override bool IsSinglePosition
        {
            get { return true; }
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.ManualPoint; }
        }

        public override void Recalculate()
        {
            // The same stored position is re-added each time, so the output always holds exactly
            // this one point.
            OutputPositions.Clear();
            OutputPositions.Add(_position);
        }
    }
}
