using System;

using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData
{
    /// <summary>
    /// Frame to turn on SBAS.
    /// </summary>
    public sealed class SiRFSetSBASParameters : SiRFSendDataBase
    {
        #region FieldsStructs

        public enum SBASMode
        {
            Testing = 0x00,
            Integrity = 0x01
        }

        /// <summary>
        /// Members are separate bits and may be ORed together, e.g. UserTimeout | SBASPRN gives
        /// 0x09.
        /// </summary>
        [Flags]
        public enum SBASMasks
        {
            UserTimeout = 0x01,
            SBASPRN = 0x08
        }

        #endregion

        #region Fields

        private byte _prn;
        private byte _mode;
        private byte _mask;

        #endregion

        public SiRFSetSBASParameters(byte prn, byte mode, byte mask)
            : base(SiRFSendDataID.SetSBASParameters)
        {
            _prn = prn;
            _mode = mode;
            _mask = mask;
        }

        /// <summary>
        /// Create a copy of this SetSBASParameters.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new SiRFSetSBASParameters(this);
        }

        /// <summary>
        /// Populates the frame accoring to binary protocol.
        /// </summary>
        /// <param name="frame"></param>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            // PRN, mode and mask precede two zero padding bytes; no field is range-checked.
            FrameAccessor.Add(frame, _prn);
            FrameAccessor.Add(frame, _mode);
            FrameAccessor.Add(frame, _mask);
            FrameAccessor.Add(frame, (byte) 0);
            FrameAccessor.Add(frame, (byte) 0);
        }
        #region Private methods

        /// <summary>
        /// Initializes this object by copying member variable
        /// from another.
        /// </summary>
        /// <param name="other"></param>
        private SiRFSetSBASParameters(SiRFSetSBASParameters other)
            : base(other)
        {
            _prn = other._prn;
            _mode = other._mode;
            _mask = other._mask;
        }

        #endregion
    }
}
