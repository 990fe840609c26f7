using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// An IGNSSReceivedData
    /// </summary>
    public interface IGNSSReceivedData : IPublishable
    {
        /// <summary>
        /// Get the transaction id
        /// </summary>
        GNSSReceivedDataID ID { get; }
    }
}
