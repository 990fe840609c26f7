/*
 * Command holding a DGPS mode byte and a timeout byte. BuildFrame writes them in that order as the
 * payload when the base class builds the frame.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

    public sealed class SiRFDGPSControl : SiRFSendDataBase
    {
        /// <summary>
        /// Byte-backed, so callers pass a value such as (Byte)DGPSMode.Exclusive, which is 1. The
        /// constructor does not check the byte, so any value reaches the frame unchanged.
        /// </summary>
        public enum DGPSMode : byte
        {
            Auto,
            Exclusive,
            NeverUse
        }

        private Byte _mode;

        private Byte _timeout;

        public SiRFDGPSControl(Byte mode, Byte timeout)
            : base(SiRFSendDataID.DGPSControl)
        {
            _mode = mode;
            _timeout = timeout;
        }

        public override Object Clone()
        {
            return new SiRFDGPSControl(this);
        }

        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            FrameAccessor.Add(frame, _mode);
            FrameAccessor.Add(frame, _timeout);
        }

        private SiRFDGPSControl(SiRFDGPSControl other) : base(other)
        {
            _mode = other._mode;
            _timeout = other._timeout;
        }
    }
}
