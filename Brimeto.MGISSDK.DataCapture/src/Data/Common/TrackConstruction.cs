using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A sequence of vertices, one per good position logged while it is open.
    /// </summary>
    public class TrackConstruction : GNSSConstruction
    {
        public TrackConstruction(double? requiredAccuracy, AccuracyType accuracyType)
            : base(requiredAccuracy, accuracyType)
        {
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.Track; }
        }

        public override void Recalculate()
        {
            OutputPositions.Clear();
            foreach (GnssPosition gnssPosition in InputPositions)
            {
                OutputPositions.Add(ToWgs84Position(gnssPosition));
            }
        }
    }
}
