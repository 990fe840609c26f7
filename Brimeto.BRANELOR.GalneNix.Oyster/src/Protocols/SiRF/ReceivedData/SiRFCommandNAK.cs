using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;


namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    /// <summary>
    /// Received SiRF OSP Command NAK data object
    /// </summary>
    public sealed class SiRFCommandNAK : SiRFReceivedDataBase
    {
        /// <summary>
        /// PacketID that was NAK'd
        /// </summary>
        public byte PacketID
        {
            get;
            private set;
        }

        /// <summary>
        /// Construct a received command NAK data object from the specified received frame
        /// </summary>
        /// <param name="frame"></param>
        public SiRFCommandNAK(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.CommandNAK)
        {
            // The single value read from the payload start is the packet ID that was rejected.
            PacketID = FrameAccessor.GetValue(frame);

            // Reached only when the base checks and the read succeed.
            MarkValid( frame.Timestamp );
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new SiRFCommandNAK(this);
        }
        
        /// <summary>
        /// Copy constructor used by Clone. The ID is copied by the base constructor.
        /// </summary>
        private SiRFCommandNAK( SiRFCommandNAK other )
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
