namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// What a connected device can do; IReceiverCapabilities says it for a GNSS receiver.
    /// </summary>
    public interface IDeviceCapabilities
    {
    }
}
