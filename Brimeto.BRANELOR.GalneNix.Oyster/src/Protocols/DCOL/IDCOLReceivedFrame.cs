using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// A DCOL frame read from a receiver.
    /// </summary>
    public interface IDCOLReceivedFrame : IFrameReceivedData
    {
    }
}
