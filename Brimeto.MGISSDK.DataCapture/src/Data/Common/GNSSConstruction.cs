using System;
using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// A construction fed with GNSS positions. A position is used only while the construction is
    /// open and, when an accuracy is required, only if its accuracy of the given type is known and
    /// no worse than required. Used positions update the output at once.
    /// </summary>
    public abstract class GNSSConstruction : Construction
    {
        private List<GnssPosition> _inputPositions = new List<GnssPosition>();
        private AccuracyType _accuracyType;
        private bool _ended = false;

        protected GNSSConstruction(double? requiredAccuracy, AccuracyType accuracyType)
        {
            RequiredAccuracy = requiredAccuracy;
            _accuracyType = accuracyType;
        }

        /// <summary>
        /// The positions used so far.
        /// </summary>
        public List<GnssPosition> InputPositions
        {
            get { return _inputPositions; }
        }

        /// <summary>
        /// Worst accuracy a position may have to be used; null uses every position.
        /// </summary>
        public double? RequiredAccuracy { get; set; }

        public bool AddInputPosition(GnssPosition gnssPosition)
        {
            if (_ended)
                return false;

            if (RequiredAccuracy.HasValue)
            {
                double? accuracy = gnssPosition.GetAccuracy(_accuracyType);
                if (!accuracy.HasValue || accuracy.Value > RequiredAccuracy.Value)
                    return false;
            }

            _inputPositions.Add(gnssPosition);
            Recalculate();
            return true;
        }

        /// <summary>
        /// Closes the construction; later positions are not used.
        /// </summary>
        public void End()
        {
            _ended = true;
            Recalculate();
        }

        /// <summary>
        /// The ground position of a GNSS position (radians, and the height less the antenna).
        /// </summary>
        protected static Wgs84Position ToWgs84Position(GnssPosition gnssPosition)
        {
            Wgs84Position position = new Wgs84Position(gnssPosition.Latitude, gnssPosition.Longitude, gnssPosition.AntennaAdjustedAltitude);
            position.HorizontalAccuracy = gnssPosition.HorizontalAccuracy;
            position.VerticalAccuracy = gnssPosition.VerticalAccuracy;
            return position;
        }
    }
}
