using System.Collections.Generic;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// @see IBasicTransaction
    /// </summary>
    public class SiRFTransaction : Queue<ISiRFSendData>, IBasicTransaction
    {
        /// <summary>
        /// @see IBasicTransaction
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SiRFTransaction()
        {
            //default unset ID.
            ID = -1;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">ID</param>
        public SiRFTransaction(int id)
        {
            ID = id;
        }
    }
}
