using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.NMEA
{
    /// <summary>
    /// An NMEA sentence read from a receiver.
    /// </summary>
    public interface INMEAReceivedFrame : IFrameReceivedData
    {
    }
}
