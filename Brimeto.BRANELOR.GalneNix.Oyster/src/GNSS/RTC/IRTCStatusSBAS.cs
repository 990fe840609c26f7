using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// The SBAS satellites currently reported. The collection is read-only to callers.
    /// </summary>
    public interface IRTCStatusSBAS : IRTCReceivedData
    {
        /// <summary>
        /// Gets the satellites.
        /// </summary>
        /// <value>
        /// The satellites.
        /// </value>
        ReadOnlyCollection<SatelliteDetails> Satellites {get;}
    }
}
