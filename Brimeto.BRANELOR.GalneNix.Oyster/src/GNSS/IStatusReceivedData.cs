namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A receiver status report (hardware, corrections).
    /// </summary>
    public interface IStatusReceivedData : IGNSSReceivedData
    {
    }
}
