using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// A SiRF binary message read from a receiver.
    /// </summary>
    public interface ISiRFReceivedFrame : IFrameReceivedData
    {
    }
}
