/*
 * Decodes a received SBAS-parameters frame into four one-byte settings plus two reserved 32-bit
 * words, then marks the result valid with the frame's timestamp. Clone works through a private
 * copy constructor.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData
{
    using System;
    using System.Collections.ObjectModel;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    public sealed class SiRFSBASParameters : SiRFReceivedDataBase
    {
        /// <summary>
        /// Bits for testing the raw UseMask byte. Bit 0x01 has no name here, so a byte of 0x0D
        /// tests true for Corrections and ManualPRN and false for Health.
        /// </summary>
        [Flags]
        public enum UseMasks
        {
            None = 0x00,
            Health = 0x02,
            Corrections = 0x04,
            ManualPRN = 0x08
        }

        private Byte _prn;
        private Byte _mode;
        private Byte _timeout;
        private Byte _useMask;

        private UInt32[] _reserved = new UInt32[2];

        public Byte PRN
        {
            get { return _prn; }
        }

        public Byte Mode
        {
            get { return _mode; }
        }

        public Byte Timeout
        {
            get { return _timeout; }
        }

        public Byte UseMask
        {
            get { return _useMask; }
        }

        public ReadOnlyCollection<UInt32> Reserved
        {
            get { return new ReadOnlyCollection<UInt32>(_reserved); }
        }

        public SiRFSBASParameters(ISiRFReceivedFrame frame)
            : base(frame, SiRFReceivedDataID.SBASParameters)
        {
            FrameAccessor.GetValue(frame, out _prn);
            FrameAccessor.GetValue(frame, out _mode);
            FrameAccessor.GetValue(frame, out _timeout);
            FrameAccessor.GetValue(frame, out _useMask);

            // These words are written into the existing two-element array rather than replacing
            // it, so the array length stays 2 whatever the frame holds. The copy constructor
            // relies on that when it copies index by index.
            _reserved[0] = FrameAccessor.GetUInt32Value(frame);
            _reserved[1] = FrameAccessor.GetUInt32Value(frame);

            base.MarkValid(frame.Timestamp);
        }

        public override Object Clone()
        {
            return new SiRFSBASParameters(this);
        }

        private SiRFSBASParameters(SiRFSBASParameters other) : base(other)
        {
            if (null == other)
                throw new ArgumentNullException("other");

            _prn = other._prn;
            _mode = other._mode;
            _timeout = other._timeout;
            _useMask = other._useMask;

            _reserved[0] = other._reserved[0];
            _reserved[1] = other._reserved[1];
        }
    }
}
