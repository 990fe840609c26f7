using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A GNSS Send Data object
    /// </summary>
    public interface IGNSSSendData : IBasicTransactionable, IPublishable
    {
        /// <summary>
        /// Get the transaction id
        /// </summary>
        GNSSSendDataID ID { get; }
    }
}
