using System.Collections.Generic;
using System.Text.Json.Serialization;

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

        public string Id { get; set; }

        public string ProjectId { get; set; }

        public string Name { get; set; }

        public string Status { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The project's "just collect" job, for forms collected outside a task.
        /// </summary>
        public bool IsDefaultJob { get; set; }

        /// <summary>
        /// Whether the job's forms have been downloaded to this device.
        /// </summary>
        public bool Downloaded { get; set; }

        /// <summary>
        /// Whether the job is gone from the service while forms not sent yet keep it here.
        /// </summary>
        public bool PendingDelete { get; set; }

        /// <summary>
        /// The open session, null while the job is not open.
        /// </summary>
        [JsonIgnore]
        public Session CurrentSession { get; set; }

        /// <summary>
        /// Raw positions stored so far, as received.
        /// </summary>
        [JsonIgnore]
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
