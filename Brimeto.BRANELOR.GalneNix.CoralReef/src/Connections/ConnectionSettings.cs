namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// Subclasses for each connection type (even the singletons, to allow for future enhancements)
    /// </summary>
    public class ConnectionSettings
    {
        /// <summary>
        /// Left as zero by the protected constructor, so subclasses that use it start with no idle
        /// timeout set.
        /// </summary>
        public int IdleTimeout { get; set; }

        public ConnectionSettings( int idleTimeout )
        {
            IdleTimeout = idleTimeout;
        }

        protected ConnectionSettings()
        {
            IdleTimeout = 0;
        }
    }
}
