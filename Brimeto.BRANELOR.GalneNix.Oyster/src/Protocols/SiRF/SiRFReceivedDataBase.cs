using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    /// <summary>
    /// Abstract class for received data
    /// </summary>
    public abstract class SiRFReceivedDataBase : PublishableBase, ISiRFReceivedData
    {        
        /// <summary>
        /// Data ID
        /// </summary>
        public SiRFReceivedDataID ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Clone constructor; never hide it
        /// </summary>
        /// <param name="other"></param>
        protected SiRFReceivedDataBase( SiRFReceivedDataBase other )
            : base( other )
        {
            if ( other == null )
            {
                throw new System.ArgumentNullException( "other" );
            }
            ID = other.ID;
        }
        
        /// <summary>
        /// Construct a received data object from the specified parameters
        /// </summary>
        /// <param name="frame">Frame to use to create the object.</param>
        /// <param name="id">SiRF ID</param>
        public SiRFReceivedDataBase( ISiRFReceivedFrame frame, SiRFReceivedDataID id )
        {
            // ID is assigned before the checks, so the frame can be compared against the expected
            // ID.
            ID = id;
            if( !frame.IsValid )
            {
                throw new System.Exception( "[SiRF] Invalid Frame" );
            }
            // The frame's message ID must match the ID of the type being built.
            if( frame.ID != (int)ID )
            {
                throw new System.Exception( "[SiRF] Bad Frame ID" );
            }
            // The read position is moved to the start of the payload, so derived constructors can
            // read fields in order from there.
            frame.Index = frame.PayloadStartIndex;
        }

        /// <summary>
        /// Marks this frame as valid.
        /// </summary>
        /// <param name="seed">Seed of timestamp</param>
        protected void MarkValid( ITimestamp seed )
        {
            Timestamp = seed;
        }
    }
}
