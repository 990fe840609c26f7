using System;
using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// Horizontal and vertical accuracy of one position or of all positions of a feature. For many
    /// positions the feature is as accurate as its worst known position. Null means unknown.
    /// </summary>
    public struct EstimatedAccuracy
    {
        public EstimatedAccuracy(Wgs84Position position)
            : this(new List<Wgs84Position> { position })
        {
        }

        public EstimatedAccuracy(List<Wgs84Position> positions)
            : this()
        {
            foreach (Wgs84Position position in positions)
            {
                HorizontalAccuracy = Worst(HorizontalAccuracy, position.HorizontalAccuracy);
                VerticalAccuracy = Worst(VerticalAccuracy, position.VerticalAccuracy);
            }
        }

        public double? HorizontalAccuracy { get; set; }

        public double? VerticalAccuracy { get; set; }

        private static double? Worst(double? a, double? b)
        {
            if (!a.HasValue) return b;
            if (!b.HasValue) return a;
            return Math.Max(a.Value, b.Value);
        }
    }
}
