namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    using System;

    using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;

    /// <summary>
    /// Command that selects which DOP limit applies and sets the GDOP, PDOP and HDOP limit values.
    /// </summary>
    public sealed class SiRFDOPMaskControl : SiRFSendDataBase
    {
        public enum DOPControl
        {
            Auto,
            PDOP,
            HDOP,
            GDOP,
            DoNotUse
        }

        private Byte _dopSelection;
        
        private Byte _pdop;
        private Byte _hdop;
        private Byte _gdop;

        /// <summary>
        /// Values are stored as given. dopSelection is not checked against DOPControl.
        /// </summary>
        public SiRFDOPMaskControl(Byte dopSelection, Byte pdop, Byte hdop, Byte gdop)
            : base(SiRFSendDataID.DOPMaskControl)
        {
            _dopSelection = dopSelection;
            _pdop = pdop; _hdop = hdop; _gdop = gdop;
        }

        public override Object Clone()
        {
            return new SiRFDOPMaskControl(this);
        }

        /// <summary>
        /// The selection byte comes first, followed by the three limits in the receiver's fixed
        /// order GDOP, PDOP, HDOP. All four are always sent, even when the selection uses only one
        /// of them.
        /// </summary>
        protected override void BuildFrame(ISiRFSendFrame frame)
        {
            FrameAccessor.Add(frame, _dopSelection);
            
            FrameAccessor.Add(frame, _gdop);
            FrameAccessor.Add(frame, _pdop);
            FrameAccessor.Add(frame, _hdop);
        }

        private SiRFDOPMaskControl(SiRFDOPMaskControl other)
            : base(other)
        {
            _dopSelection = other._dopSelection;
            _pdop = other._pdop;
            _hdop = other._hdop;
            _gdop = other._gdop;
        }
    }
}
