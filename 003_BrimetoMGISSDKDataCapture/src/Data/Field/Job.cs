using System.Collections.Generic;

using Brimeto.MGISSDK.Positions;

namespace Brimeto.MGISSDK.Data.Field
{
    /// <summary>
    /// A job: the work collected into one data set, with its open session and the raw positions
    /// stored for post-processing.
    /// </summary>
    public class Job
    {
        private List<GnssPosition> _positions = new List<GnssPosition>();

        public Job()
        {
        }

        /// <summary>
        /// The open session, null while the job is not open.
        /// </summary>
        public Session CurrentSession { get; set; }

        /// <summary>
        /// Raw positions stored so far, as received.
        /// </summary>
        public List<GnssPosition> Positions
        {
            get { return _positions; }
        }

        public void StorePosition(GnssPosition gnssPosition)
        {
            _positions.Add(gnssPosition);
        }
    }
}
