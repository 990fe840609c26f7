using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Received SiRF OSP Command ACK data object
    /// </summary>
    public sealed class SiRFCommandACK : SiRFReceivedDataBase
    {
        /// <summary>
        /// PacketID that was ACK'd
        /// </summary>
        public byte PacketID
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Construct a received command ACK data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public SiRFCommandACK(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.CommandACK)
        {
            // The single value read from the payload start is the packet ID being acknowledged.
            PacketID = FrameAccessor.GetValue( frame );

            // Reached only when the base checks and the read succeed.
            MarkValid( frame.Timestamp );
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new SiRFCommandACK(this);
        }
        
        /// <summary>
        /// Copy constructor used by Clone. The ID is copied by the base constructor.
        /// </summary>
        private SiRFCommandACK( SiRFCommandACK other )
            : base( other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( "other" );
            }
            PacketID = other.PacketID;
        }
    }
}
