/*
 * Adapts the basic input converter for raw data. The factory given to the constructor builds
 * received-data objects from frames, and each result that is non-null and valid is forwarded to
 * RawDataDataReceived subscribers. The event's add and remove accessors update the handler field
 * without locks, so subscribing and unsubscribing can happen on any thread while publishing goes
 * on.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.RawData
{
    public class RawDataInputConverter : BasicInputConverter<RawDataReceivedFrame, IRawDataReceivedData>
    {
        /// <summary>
        /// Backing delegate for the event; it is null while nobody is subscribed and is only ever
        /// replaced by a new combined delegate.
        /// </summary>
        private ProtectedEventHandler<IRawDataReceivedData> _rawDataDataReceived;

        public event ProtectedEventHandler<IRawDataReceivedData> RawDataDataReceived
        {
            // Compare-and-swap loop: if another thread changed _rawDataDataReceived between the
            // read and the exchange, retry with the new value so no subscription is lost.
            add
            {
                ProtectedEventHandler<IRawDataReceivedData> protectedEventHandler = _rawDataDataReceived;
                ProtectedEventHandler<IRawDataReceivedData> comparand;
                do
                {
                    comparand = protectedEventHandler;
                    ProtectedEventHandler<IRawDataReceivedData> combined = (ProtectedEventHandler<IRawDataReceivedData>)Delegate.Combine(comparand, value);
                    protectedEventHandler = Interlocked.CompareExchange<ProtectedEventHandler<IRawDataReceivedData>>(ref _rawDataDataReceived, combined, comparand);
                }
                while ((object)protectedEventHandler != (object)comparand);
            }
            // Uses the same compare-and-swap retry as add; Delegate.Remove returns null once the
            // last handler is gone, and removing a handler that was never added leaves the list
            // unchanged.
            remove
            {
                ProtectedEventHandler<IRawDataReceivedData> protectedEventHandler = _rawDataDataReceived;
                ProtectedEventHandler<IRawDataReceivedData> comparand;
                do
                {
                    comparand = protectedEventHandler;
                    ProtectedEventHandler<IRawDataReceivedData> removed = (ProtectedEventHandler<IRawDataReceivedData>)Delegate.Remove(comparand, value);
                    protectedEventHandler = Interlocked.CompareExchange<ProtectedEventHandler<IRawDataReceivedData>>(ref _rawDataDataReceived, removed, comparand);
                }
                while ((object)protectedEventHandler != (object)comparand);
            }
        }

        public RawDataInputConverter(IBasicReceivedDataFactory<RawDataReceivedFrame, IRawDataReceivedData> basicFactory)
            : base(basicFactory)
        {
        }

        protected override void OnDataReceived(IRawDataReceivedData data)
        {
            // The base runs first for every result, including null and invalid ones; only the
            // results that pass the two checks below reach subscribers.
            base.OnDataReceived(data);
            if (data == null)
                return;
            if (!((IBasicData)data).IsValid)
                return;
            // The field's current delegate is passed as an argument, so a concurrent unsubscribe
            // does not alter the list used for this publish.
            ProtectedEventHandlerHelper.Publish<IRawDataReceivedData, IRawDataReceivedData>(_rawDataDataReceived, data);
        }
    }
}
