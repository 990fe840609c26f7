using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// A SiRF binary message to send to a receiver.
    /// </summary>
    public interface ISiRFSendFrame : IFrameSendData
    {
    }
}
