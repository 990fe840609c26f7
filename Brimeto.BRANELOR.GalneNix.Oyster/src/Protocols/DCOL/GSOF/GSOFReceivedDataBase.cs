using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.GSOF
{
    using ReceivedData;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
    using Oyster.Frame;

    /// <summary>
    /// Base class for all GSOF received data objects
    /// </summary>
    public abstract class GSOFReceivedDataBase : DCOLGenOutBase, IGSOFReceivedData
	{
        const int GSOFFrameStartIndex = 2;

        /// <summary>
        /// Gets the ID
        /// </summary>
        public GSOFReceivedDataID GSOFID { get; private set; }
		
		

        /// <summary>
        /// Initializes a new instance of the <see cref="GSOFReceivedDataBase"/> class.
        /// </summary>
        /// <param name="frame">The frame.</param>
        /// <param name="id">The id.</param>
        public GSOFReceivedDataBase(IGSOFReceivedFrame frame, GSOFReceivedDataID id)
        {
            // GSOFID is set before the checks, so the expected ID is always assigned even when
            // construction throws.
            GSOFID = id;

            if (!frame.IsValid)
            {
                throw new Exception("[GSOF] The parameter 'frame' is invalid");
            }
            // The frame must carry the ID this subclass expects; a mismatch throws, and the
            // factory catches and logs it.
            if (frame.ID != (int)GSOFID)
            {
                throw new Exception("[GSOF] The parameter 'frame' has a bad ID");
            }
            //make sure we start at the beginning of the data
            frame.Index = GSOFFrameStartIndex;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="GSOFReceivedDataBase"/> class.
		/// </summary>
		/// <param name="other">The other item.</param>
        protected GSOFReceivedDataBase(GSOFReceivedDataBase other): base(other)
		{
            if (other == null)
            {
                throw new ArgumentNullException("[GSOF] The parameter 'other' is null");
            }
			GSOFID = other.GSOFID;
		}	
	}
}
