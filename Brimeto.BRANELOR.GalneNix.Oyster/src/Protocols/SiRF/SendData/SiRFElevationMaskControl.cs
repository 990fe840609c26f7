/*
 * Command that carries one 16-bit elevation mask. BuildFrame writes it as the payload, and Clone
 * copies the stored mask.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    public sealed class SiRFElevationMaskControl : SiRFSendDataBase
    {
        private UInt16 _elevationMask;

        public SiRFElevationMaskControl(UInt16 elevationMask)
            : base(SiRFSendDataID.ElevationMaskControl)
        {
            _elevationMask = elevationMask;
        }

        public override Object Clone()
        {
            return new SiRFElevationMaskControl(this);
        }

        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // Two zero bytes are always written before the mask, whatever value the caller passed,
            // and nothing is written after it.
            FrameAccessor.Add(frame, (Byte)0x00);
            FrameAccessor.Add(frame, (Byte)0x00);

            FrameAccessor.Add(frame, _elevationMask);
        }

        private SiRFElevationMaskControl(SiRFElevationMaskControl other)
            : base(other)
        {
            _elevationMask = other._elevationMask;
        }
    }
}
