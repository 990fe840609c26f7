/*
 * Base class for decoded DCOL messages. Each message carries its DCOL message ID. The frame
 * constructor rejects an invalid frame or one whose ID does not match, then moves the frame's read
 * cursor to the payload start.
 */
using System;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public abstract class DCOLReceivedDataBase : PublishableBase, IDCOLReceivedData
    {
        private const int FrameStartIndex = 4;

        public DCOLReceivedDataBase() : base()
        {
        }

        public DCOLReceivedDataBase(DCOLReceivedDataID id)
            : base()
        {
            ID = id;
        }

        public DCOLReceivedDataBase(IDCOLReceivedFrame frame, DCOLReceivedDataID id)
            : base()
        {
            ID = id;
            if (!frame.IsValid)
                throw new Exception("[DCOL] Invalid Frame");

            if (frame.ID != (int)ID)
                throw new Exception("[DCOL] Bad Frame ID");

            // Derived constructor bodies run after this one, so their reads begin at the first
            // payload byte rather than at the STX.
            frame.Index = frame.PayloadStartIndex;
        }

        public DCOLReceivedDataID ID { get; protected set;}

        protected DCOLReceivedDataBase(DCOLReceivedDataBase other) : base(other)
        {
            if (other == null) throw new ArgumentNullException("other");
            ID = other.ID;
        }

        protected void MarkValid(ITimestamp seed)
        {
            Timestamp = seed;
        }
    }
}
