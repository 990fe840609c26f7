using System;
using System.IO;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.DeviceCatalog
{
    /// <summary>
    /// A receiver the app can connect to; Create opens the byte stream to it.
    /// </summary>
    public interface ISupportedDevice
    {
        string Identifier { get; }

        string Name { get; }

        Uri ConnectionUri { get; }

        string Model { get; set; }

        Stream Create();

        bool Equals(ISupportedDevice other);
    }
}
