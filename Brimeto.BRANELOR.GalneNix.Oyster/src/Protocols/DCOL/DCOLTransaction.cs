using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    /// <summary>
    /// Tempate transaction class for DCOL
    /// </summary>
    public class DCOLTransaction : Queue<IDCOLSendData>, IBasicTransaction
    {
        /// <summary>
        /// ID of the transaction
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLTransaction"/> class.
        /// </summary>
        public DCOLTransaction()
        {
            // An ID of -1 marks a transaction that has not been given an ID.
            ID = -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLTransaction"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public DCOLTransaction(int id)
        {
            ID = id;
        }
    }
}
