using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    using Oyster.Basic;
	using Oyster.Frame;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData;

    /// <summary>
    /// Base class for DCOL send data
    /// </summary>
    public abstract class DCOLSendDataBase : BasicSendDataBase, IDCOLSendData
	{		
		/// <summary>
		/// Gets the ID
		/// </summary>
		public DCOLSendDataID ID { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DCOLSendDataBase"/> class.
		/// </summary>
		public DCOLSendDataBase()
		{
		}

		/// <summary>
		/// Constructs the send frame.
		/// </summary>
		/// <returns>The frame</returns>
        public override IFrameSendData ConstructFrame()
		{
			// Order matters: Initialise writes the header and length placeholder, BuildFrame
			// appends the payload, and Complete fills in the length, then the checksum and footer.
			var frame = new DCOLSendFrame(ID);
			frame.Initialise();
			BuildFrame(frame);
			frame.Complete();
			return frame;
		}

        /// <summary>
        /// Construct a specialised frame, or a DCOLSendFrame if the template is not specified
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ConstructFrame<T>() where T : DCOLSendFrame, new()
        {
            // The frame of type T is built through its ID constructor.
            T frame = (T)Activator.CreateInstance(typeof(T), ID);
            frame.Initialise();
            BuildFrame(frame);
            frame.Complete();
            return frame;
        }

        /// <summary>
		/// Builds the frame.
		/// </summary>
		/// <param name="frame">The frame.</param>
        protected abstract void BuildFrame(IDCOLSendFrame frame);

        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLSendDataBase"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
		protected DCOLSendDataBase(DCOLSendDataID id)
		{
			ID = id;
		    // Only this constructor stamps a new Timestamp; the copy constructor leaves it to the
		    // base copy.
		    this.Timestamp = new Timestamp();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DCOLSendDataBase"/> class.
		/// </summary>
		/// <param name="other">The other item.</param>
		protected DCOLSendDataBase(DCOLSendDataBase other): base(other)
		{
			ID = other.ID;
		}


        /// <summary>
        /// Extracts the ID from the byte array 
        /// </summary>
        /// <param name="store">Source data</param>
        /// <returns>ID</returns>
        public static DCOLSendDataID ExtractID(Byte[] store)
        {
            byte retVal = 0;
            // Needs at least four bytes; shorter input yields ID 0. The ID sits at index 2, after
            // the two header bytes.
            if (3 < store.Length)
            {
                retVal = store[2];
            }
            return (DCOLSendDataID) retVal;
        }

    }
}
