namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

    /// <summary>
    /// RESETRCVR: unit starts with ssIOSavedControlParameters and ssUnitGeneralPurpose = false;
    /// 
    /// ResetType determines the following actions:
    ///   PowerFail:  reset as if from power failure.  ssGPSStartupGeodeticControls should be true, ssMeasureCreatedControl may be false.
    /// 
    ///   ClearFS;    clear file system contents.  This may or may not start the unit to run normal firmware.
    /// 
    ///   ClearRAM:  write fields of data in NVDATA to default states.  This may or may not start the unit to run normal firmware.
    /// 
    ///   ClearFSAndRAM:  clear file system contents then clear RAM.   This may or may not start the unit to run normal firmware.
    /// 
    ///   Restart:  just start the unit again but reset it.  ssMeasureCreatedControl  may be false (Created control must equal IOSavedcontrolcreated!)
    /// </summary>
    public sealed class DCOLResetRcvr : DCOLSendDataBase
    {
        /// <summary>
        /// These members have implicit values 0 to 4 in declaration order, and the value goes out
        /// as the reset type byte. Reordering them changes which reset is requested.
        /// </summary>
        public enum ResetTypes : byte
        {
            PowerFail,
            ClearFS,
            ClearRAM,
            ClearFSAndRAM,
            RestartOnly
        }

        public DCOLResetRcvr(byte resetType)
            : base(DCOLSendDataID.ResetRcvr)
        {
            _resetType = resetType;
        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLResetRcvr(this);
        }

        #endregion

        #region IFrameSendData Members

        /// <summary>
        /// Layout: 0xFF, the reset type, then the literal text RESET. The leading 0xFF and the text
        /// are fixed for every reset type.
        /// </summary>
        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add((byte)0xFF);
            frame.Add(_resetType);
            frame.Add("RESET", false);
        }

        #endregion

        #region Private members

        private DCOLResetRcvr(DCOLResetRcvr other)
            : base(other)
        {
            this._resetType = other._resetType;
        }

        #endregion

        #region Private vars

        private byte _resetType;

        #endregion
    }
}
