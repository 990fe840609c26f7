using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
    /// <summary>
    /// This class just marks the payload as having a DCOL payload containing GSOF
    /// </summary>
    public abstract class DCOLGenOutBase : DCOLReceivedDataBase
    {
        public DCOLGenOutBase()
        {
            //must set the ID 
            ID = DCOLReceivedDataID.GSOF;
        }

        protected DCOLGenOutBase(DCOLGenOutBase other): base(other)
        {
            // This check runs only after the base copy constructor has already received the null.
            if (other == null)
            {
                throw new ArgumentNullException("[DCOL] The parameter 'other' is null");
            }
        }
    }
}
