/*
 * Intermediate base that sets the DCOL received-data ID to RawData for objects built through its
 * public constructor; copies go through the DCOLReceivedDataBase copy constructor.
 */
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    public abstract class DCOLRawDataBase : DCOLReceivedDataBase
    {
        public DCOLRawDataBase()
        {
            ID = DCOLReceivedDataID.RawData;
        }

        protected DCOLRawDataBase(DCOLRawDataBase other)
            : base((DCOLReceivedDataBase)other)
        {
            if (other == null)
                throw new ArgumentNullException("[DCOL] The parameter 'other' is null");
        }
    }
}
