using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
    /// <summary>
    /// A GSOF record read from a DCOL GENOUT page.
    /// </summary>
    public interface IGSOFReceivedFrame : IFrameReceivedData
    {
    }
}
