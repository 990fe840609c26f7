namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// The identification of a GNSS receiver (ReceiverInfo).
    /// </summary>
    public interface IReceiverInfo : IDeviceInfo
    {
    }
}
