using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    /// <summary>
    /// A device could not be bonded or connected.
    /// </summary>
    public class ConnectionFailureException : Exception
    {
        public ConnectionFailureException(string message)
            : base(message)
        {
        }
    }
}
