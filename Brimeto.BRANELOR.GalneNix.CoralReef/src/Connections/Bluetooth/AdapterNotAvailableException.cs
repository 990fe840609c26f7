using System;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Bluetooth
{
    /// <summary>
    /// The phone has no Bluetooth adapter, or it is switched off.
    /// </summary>
    public class AdapterNotAvailableException : Exception
    {
        public AdapterNotAvailableException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
