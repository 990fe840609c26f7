/*
 * Builds an RTK status message of exactly two bytes: the report type given to the constructor,
 * followed by a fixed 0x00 byte.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLGetRTKStat.
	/// </summary>
    public sealed class DCOLGetRTKStat : DCOLSendDataBase
    {
        /// <summary>
        /// These values are int, so they must be cast to byte for the constructor;
        /// RTXCoordinateData, for example, is sent as 0x0B.
        /// </summary>
        public enum ReportType
        {
            ExtendedRTKRoverState = 0x04,
            RTKErrorReport = 0x07,
            RTXCoordinateData = 0x0B,
        };

        public DCOLGetRTKStat(byte reportType)
            : base(DCOLSendDataID.GetRTKStat)
        {
            _reportType = reportType;

        }

        #region ICloneableObject Members

        public override object Clone()
        {
            return new DCOLGetRTKStat(this);
        }

        #endregion

        #region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(_reportType);
            // This second byte is always zero; no constructor argument changes it.
            frame.Add((byte)0x00);
        }

        #endregion

        #region Private members

        private DCOLGetRTKStat(DCOLGetRTKStat other)
            : base(other)
        {
            this._reportType = other._reportType;
        }

        #endregion

        #region Private vars

        byte _reportType;

        #endregion
	}
}
