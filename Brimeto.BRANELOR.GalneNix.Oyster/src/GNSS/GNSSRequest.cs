using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// A one-off command for the receiver (reset, power down); WaitEvent, when given, is set once
    /// the command has been sent.
    /// </summary>
    public class GNSSRequest : IGNSSRequest
    {
        public GNSSRequest(GNSSRequestID requestID, EventWaitHandle waitEvent)
        {
            RequestID = requestID;
            WaitEvent = waitEvent;
        }

        public GNSSRequestID RequestID { get; private set; }

        public EventWaitHandle WaitEvent { get; private set; }

        public int TransactionID { get; set; }
    }
}
