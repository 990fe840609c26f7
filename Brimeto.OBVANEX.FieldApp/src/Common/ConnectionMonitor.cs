namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Tells whether the device can reach the network.
    /// </summary>
    public interface INetworkReporter
    {
        bool IsConnected { get; }
    }

    /// <summary>
    /// The application's view of the network, through the platform's reporter.
    /// </summary>
    public class ConnectionMonitor
    {
        public INetworkReporter NetworkReporter { get; set; }

        /// <summary>
        /// Assumed connected until a reporter is set.
        /// </summary>
        public bool IsConnected
        {
            get { return NetworkReporter == null || NetworkReporter.IsConnected; }
        }
    }
}
