using System;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A point averaged from the good positions logged while it is open. The mean of n independent
    /// positions has accuracy sqrt(sum of squares) / n on each axis.
    /// </summary>
    public class AveragePointConstruction : GNSSConstruction
    {
        public AveragePointConstruction(double? requiredAccuracy, AccuracyType accuracyType)
            : base(requiredAccuracy, accuracyType)
        {
        }

        /// <summary>
        /// How many good positions the average should have.
        /// </summary>
        public int GoodPositionsNeeded { get; set; }

        /// <summary>
        /// How many good positions the average has.
        /// </summary>
        public int GoodPositionsLogged
        {
            get { return InputPositions.Count; }
        }

        public override bool IsSinglePosition
        {
            get { return true; }
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.AveragePoint; }
        }

        public override void Recalculate()
        {
            OutputPositions.Clear();
            int n = InputPositions.Count;
            if (n == 0)
                return;

            double latitude = 0, longitude = 0, height = 0, horizontal = 0, vertical = 0;
            foreach (GnssPosition gnssPosition in InputPositions)
            {
                Wgs84Position position = ToWgs84Position(gnssPosition);
                latitude += position.Latitude;
                longitude += position.Longitude;
                height += position.Height;
                horizontal += position.HorizontalAccuracy.Value * position.HorizontalAccuracy.Value;
                vertical += position.VerticalAccuracy.Value * position.VerticalAccuracy.Value;
            }

            Wgs84Position mean = new Wgs84Position(latitude / n, longitude / n, height / n);
            mean.HorizontalAccuracy = Math.Sqrt(horizontal) / n;
            mean.VerticalAccuracy = Math.Sqrt(vertical) / n;
            OutputPositions.Add(mean);
        }
    }
}
