using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories;
using Brimeto.BRANELOR.GalneNix.Oyster.Connections;

namespace Oyster.NET.Shared.Connections.Factories
{
    /// <summary>
    /// Creates replay connections for receiver recordings addressed by gnssfile URIs.
    /// </summary>
    public class GNSSFileConnectionFactory : IConnectionFactory
    {
        private const string SCHEME = "gnssfile";

        /// <summary>
        /// Gets the schemes which this factory supports.
        /// </summary>
        public IEnumerable<string> SupportedSchemes
        {
            get { yield return SCHEME; }
        }

        /// <summary>
        /// Creates a GNSSReplayConnection instance that can be used to establish a connection to the specified uri.
        /// </summary>
        /// <param name="receiverLocation">The location of the receiver.</param>
        /// e.g. gnssfile:///SAMPLE.T00
        /// <returns>A GNSSReplayConnection instance.</returns>
        public IConnection Create(Uri receiverLocation)
        {
            // Validate URI
            ToIdentifier(receiverLocation);

            // Open the file stream, read-only: a replay takes no commands and ends at the end of the file
            var fileStream = File.Open(receiverLocation.LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read);

            // Create the connection
            return new GNSSReplayConnection(fileStream);
        }

        public Uri ToIdentifier(Uri receiverLocation)
        {
            // Scheme comparison ignores case; any other scheme throws ArgumentException.
            if (!receiverLocation.Scheme.Equals(SCHEME, StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException("scheme must be " + SCHEME, "receiverLocation");

            UriBuilder builder = new UriBuilder()
            {
                Scheme = SCHEME,
                Path = receiverLocation.AbsolutePath
            };
            return builder.Uri;
        }

        public string FriendlyName(Uri receiverLocation)
        {
            var identifier = ToIdentifier(receiverLocation);
            return Path.GetFileName(identifier.LocalPath);
        }
    }
}
