using System;
using System.Linq;
using System.Net;
using System.Globalization;
using System.Collections.Generic;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories
{
    /// <summary>
    /// The network connection factory is responsible for creating instances of TcpClientConnection
    /// from the type of network URIs.
    /// </summary>
    public class NetworkConnectionFactory : IConnectionFactory
    {
        #region NetworkScheme enumeration

        private enum NetworkScheme
        {
            TCP,
            HTTP,
            WAN,
            LAN
        }

        #endregion

        /// <summary>
        /// Lower-case enum names give "tcp", "http", "wan", "lan"; adding an enum member adds a
        /// supported scheme.
        /// </summary>
        private readonly string[] SCHEMES = (from s in Enum.GetNames(typeof (NetworkScheme))
                                             select s.ToLowerInvariant()).ToArray();

        public IEnumerable<string> SupportedSchemes
        {
            get { return SCHEMES; }
        }

        public IConnection Create(Uri receiverLocation)
        {
            var identifier = ToIdentifier(receiverLocation);

            return new NetworkConnection(identifier);
        }

        /// <summary>
        /// Converts wan:// to tcp:// after resolving the host address (via DNS).
        /// </summary>
        public Uri ToIdentifier(Uri receiverLocation)
        {
            var scheme = ParseNetworkScheme(receiverLocation);

            var address = scheme == NetworkScheme.LAN ? IPAddress.Loopback : IPAddressHelper.FromHost(receiverLocation.Host);

            var builder = new UriBuilder();
            // For wan:// and lan:// URIs we convert the scheme to tcp://.
            builder.Scheme = NetworkScheme.TCP.ToString().ToLower(CultureInfo.InvariantCulture);
            builder.Port = receiverLocation.Port;
            // Checked after scheme and port are set, but before the host, so nothing is built for
            // an unresolved name.
            if (address == null)
            {
                throw new ArgumentException(string.Format("Couldn't resolve {0} to a host, which is required to identify the receiver", "host"), "receiverLocation");
            }
            builder.Host = address.ToString();
            return builder.Uri;
        }


        /// <summary>
        /// Extracts a friendly name from wan:// or lan:// URIs (only -- this is obviously not appropriate
        /// for ser:// or dev:// URIs).
        /// </summary>
        public string FriendlyName(Uri receiverLocation)
        {
            try
            {
                var scheme = ParseNetworkScheme(receiverLocation);
                return scheme == NetworkScheme.LAN ? "localhost:" + receiverLocation.Authority : receiverLocation.Authority;
            }
            catch (Exception e)
            {
                // Any failure, including an unknown scheme, is rethrown as ArgumentException
                // carrying only the message.
                throw new ArgumentException(e.Message);
            }
        }

        private static NetworkScheme ParseNetworkScheme(Uri receiverLocation) {
            // Checked first because Enum.Parse would also accept numeric strings, which are not
            // schemes.
            var isKnown = Enum.GetNames(typeof(NetworkScheme))
                .Any(n => string.Equals(n, receiverLocation.Scheme, StringComparison.OrdinalIgnoreCase));
            if (!isKnown) {
                throw new ArgumentException("Expected scheme to be one of tcp, http, wan, lan", "receiverLocation");
            }
            var scheme = (NetworkScheme)Enum.Parse(typeof(NetworkScheme), receiverLocation.Scheme, true);
            return scheme;
        }
    }
}
