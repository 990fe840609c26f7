using System.Threading;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Interface implemented by GNSS request objects
    /// </summary>
    public interface IGNSSRequest : IBasicTransactionable
    {
        /// <summary>
        /// Request object's return the BD-960 Request ID associated with this request
        /// </summary>
        GNSSRequestID RequestID { get;}

        /// <summary>
        /// Request object's return the wait event 
        /// </summary>
        EventWaitHandle WaitEvent { get; }
    }
}
