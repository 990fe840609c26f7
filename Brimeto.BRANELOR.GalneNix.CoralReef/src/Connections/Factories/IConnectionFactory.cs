using System;
using System.Collections.Generic;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories
{
    /// <summary>
    /// Creates connections for the URI schemes it supports.
    /// </summary>
    public interface IConnectionFactory
    {
        IEnumerable<string> SupportedSchemes { get; }

        IConnection Create(Uri receiverLocation);

        Uri ToIdentifier(Uri receiverLocation);

        string FriendlyName(Uri receiverLocation);
    }
}
