namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Data that belongs to one measurement epoch (position, time, tracking).
    /// </summary>
    public interface IEpochReceivedData
    {
    }
}
