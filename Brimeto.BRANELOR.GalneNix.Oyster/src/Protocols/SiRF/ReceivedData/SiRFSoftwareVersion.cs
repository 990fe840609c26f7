/*
 * Reads a received software-version frame as ASCII text covering the whole payload length and
 * marks it valid with the frame's timestamp. Clone shares the string, which cannot change.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    public sealed class SiRFSoftwareVersion : SiRFReceivedDataBase
    {
        private String _version;

        public String Version
        {
            get { return _version; }
        }

        public SiRFSoftwareVersion(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.SoftwareVersion)
        {
            Int32 length = frame.PayloadLength;

            var s = new Byte[length];

            FrameAccessor.GetValue(frame, out s, length, false);

            // Encoding.ASCII turns each byte above 0x7F into '?', and zero bytes stay in the
            // string as '\0' characters. A 12-byte payload therefore always gives a 12-character
            // string.
            _version = System.Text.Encoding.ASCII.GetString(s, 0, s.Length);

            s = null;

            base.MarkValid(frame.Timestamp);
        }

        public override Object Clone()
        {
            return new SiRFSoftwareVersion(this);
        }

        private SiRFSoftwareVersion(SiRFSoftwareVersion other) : base(other)
        {
            if (null == other)
                throw new ArgumentNullException("other");

            _version = other._version;
        }
    }
}
