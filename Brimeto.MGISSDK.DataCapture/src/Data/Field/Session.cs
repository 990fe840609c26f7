namespace Brimeto.MGISSDK.Data.Field
{
    /// <summary>
    /// A stretch of work in a job, from opening the job to closing it. Raw GNSS data logged in a
    /// session goes to one file, named after the session ID.
    /// </summary>
    public class Session
    {
        public Session()
        {
        }

        public Session(int id)
        {
            ID = id;
        }

        public int ID { get; set; }

        /// <summary>
        /// Name of the raw GNSS file of this session.
        /// </summary>
        public string GnssFilename { get; set; }

        /// <summary>
        /// Receiver ID (IPositionSource.ReceiverDatID) of the raw data.
        /// </summary>
        public int ReceiverID { get; set; }

        public string AntennaType { get; set; }

        public string MeasurementMethod { get; set; }

        public void SetAntennaType(string antennaType, string measurementMethod)
        {
            AntennaType = antennaType;
            MeasurementMethod = measurementMethod;
        }
    }
}
