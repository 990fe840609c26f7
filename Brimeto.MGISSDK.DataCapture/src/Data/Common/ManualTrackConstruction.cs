using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A sequence of vertices given as coordinates.
    /// </summary>
    public class ManualTrackConstruction : Construction
    {
        private List<Wgs84Position> _coordinates = new List<Wgs84Position>();

        public ManualTrackConstruction()
        {
        }

        public void SetCoordinates(List<Wgs84Position> coordinates)
        {
            // Copied so that later adds or removes on the caller's list don't alter the track. A
            // null list throws ArgumentNullException.
            _coordinates = new List<Wgs84Position>(coordinates);
            // Outputs are refreshed at once, without waiting for an outside recalculation.
            Recalculate();
        }

        public override ConstructionType ConstructionType
        {
            get { return ConstructionType.ManualTrack; }
        }

        public override void Recalculate()
        {
            OutputPositions.Clear();
            OutputPositions.AddRange(_coordinates);
        }
    }
}
