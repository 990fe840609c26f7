namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// What the app's edition offers.
    /// </summary>
    public class Edition
    {
        public Edition(bool supportsJobs)
        {
            SupportsJobs = supportsJobs;
        }

        /// <summary>
        /// Whether projects carry jobs (tasks).
        /// </summary>
        public bool SupportsJobs { get; private set; }
    }
}
