using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// One step in building a geometry: it turns its input (GNSS positions, typed coordinates or
    /// other constructions) into output positions, the vertices it adds to the geometry.
    /// </summary>
    public abstract class Construction
    {
        private List<Wgs84Position> _outputPositions = new List<Wgs84Position>();

        /// <summary>
        /// Positions this construction contributes, as of the last Recalculate.
        /// </summary>
        public List<Wgs84Position> OutputPositions
        {
            get { return _outputPositions; }
        }

        /// <summary>
        /// True if the construction yields one position (a point), false for a sequence (a track).
        /// </summary>
        public virtual bool IsSinglePosition
        {
            get { return false; }
        }

        public abstract ConstructionType ConstructionType { get; }

        /// <summary>
        /// Recomputes OutputPositions from the input.
        /// </summary>
        public abstract void Recalculate();
    }
}
