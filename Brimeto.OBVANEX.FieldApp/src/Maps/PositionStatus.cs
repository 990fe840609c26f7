using Brimeto.MGISSDK.Positions;

namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// The state of the current position as the map's status icons show it.
    /// </summary>
    public class PositionStatus
    {
        /// <summary>
        /// Where the last position came from: a GNSS receiver or the network.
        /// </summary>
        public ProviderType ProviderType { get; set; }

        public bool NoPosition { get; set; }

        /// <summary>
        /// The last position is not corrected in real time.
        /// </summary>
        public bool NoRealTime { get; set; }

        /// <summary>
        /// The receiver takes corrections and a correction source is set.
        /// </summary>
        public bool RealTimeConfigured { get; set; }

        /// <summary>
        /// The last position is worse than the accuracy the capture requires.
        /// </summary>
        public bool AccuracyIsBad { get; set; }

        /// <summary>
        /// The horizontal accuracy of the last position, NaN without one.
        /// </summary>
        public double AccuracyValue { get; set; }

        public string AccuracyUnits { get; set; }
    }
}
