using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// A DCOL frame to send to a receiver.
    /// </summary>
    public interface IDCOLSendFrame : IFrameSendData
    {
    }
}
