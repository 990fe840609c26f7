// Stand-in for the DCOL receiver login digest (DCOLAuthenticator). The real one computes the
// login answer from a secret of the receiver maker's that is not in this code. This stand-in
// makes no valid digest: a receiver that asks for a login refuses the answer and the boot fails,
// as the DCOL boot states say. Compiled into 007 (Brimeto.BRANELOR.GalneNix.Oyster).

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public class DCOLAuthenticator
    {
        public enum GeoFenceType
        {
            OperateAnywhere
        }

        private readonly int _vendorID;
        private ushort _receiverType;

        public DCOLAuthenticator(int vendorID, GeoFenceType geoFence)
        {
            _vendorID = vendorID;
        }

        public void OnReceiverType(ushort receiverType)
        {
            _receiverType = receiverType;
        }

        /// <summary>
        /// The 5 bytes sent with the challenge request: here the plain vendor ID and receiver type.
        /// </summary>
        public byte[] MungedVendorID
        {
            get
            {
                return new[]
                {
                    (byte)(_vendorID >> 8), (byte)_vendorID,
                    (byte)(_receiverType >> 8), (byte)_receiverType, (byte)0
                };
            }
        }

        public void OnChallenge(byte[] challenge)
        {
        }

        /// <summary>
        /// The 16-byte answer to the challenge: all zero, never a valid digest.
        /// </summary>
        public byte[] Digest
        {
            get { return new byte[16]; }
        }
    }
}
