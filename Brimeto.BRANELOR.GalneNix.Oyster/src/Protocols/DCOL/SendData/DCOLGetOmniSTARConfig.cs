/*
 * Builds a configuration message whose first byte is the request ID and whose remaining bytes
 * depend on that ID. GetConfig adds mode, selected SV, a uint frequency and a ushort bit rate.
 * SetConfig sends the same fields with a zero byte after the selected SV, GetSVIDList adds the
 * single _param byte, and every other ID sends only the ID byte. Each of the three constructors
 * sets a different subset of fields; fields a constructor leaves unset stay 0 and are still
 * written if that ID's case reads them.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

	/// <summary>
	/// Summary description for DCOLGetOmniSTARConfig.
	/// </summary>
	public sealed class DCOLGetOmniSTARConfig : DCOLSendDataBase
	{
        /// <summary>
        /// Request ID
        /// </summary>
        public enum RequestIDType : byte
        {
            GetConfig       = 0x00,
            SetConfig       = 0x02,
            GetStatus       = 0x04,
            GetCurrentSVID  = 0x1E,
            GetSVIDList     = 0x20
        }
        /// <summary>
        /// Status
        /// </summary>
        public enum StatusType : byte
        {
            None = 0x00,
            FFTTestInit = 0x01,
            FFTTestRunning = 0x02,
            SearchInit = 0x03,
            SearchRunning = 0x04,
            FoundTrackInit = 0x05,
            FoundVerify = 0x06,
            FullTracking = 0x07
        }
        /// <summary>
        /// SVList Config
        /// </summary>
        public enum ConfigModeType : byte
        {
            None = 0x00,
            TestFFT = 0x01,
            AutoTrack = 0x02,       // HP, XP, VBS
            HPOnly = 0x03,
            XPOnly = 0x04,
            VBSOnly = 0x05,        
            /// <summary>
            /// Values 0x06 and 0x07 have no names in this enum.
            /// </summary>
            G2Only = 0x08,
            HPG2Only = 0x09,
            HPXPOnly = 0x0A,
            RTX = 0x0B
        }
        /// <summary>
        /// SV List
        /// </summary>
        public enum SVListType : byte
        {
            HPXP = 0x01,
            VBS = 0x02,
            RTX = 0x03
        }
        /// <summary>
        /// Satellite ID
        /// </summary>
        public enum SatelliteIDType : byte
        {
            Custom      = 0x64, // 100    
            AutoSelect  = 0x6E  // 110   
        }


		/// <summary>
		/// Sets only the ID, for messages such as GetStatus or GetCurrentSVID; used with GetConfig,
		/// it sends 0 for mode, selected SV, frequency and bit rate.
		/// </summary>
		public DCOLGetOmniSTARConfig( byte requestID )
			: base( DCOLSendDataID.GetOmniSTARConfig )
		{
            _requestID = requestID;
        }

        /// <summary>
        /// Sets _param for GetSVIDList, where, going by SVListType, 1 selects HPXP, 2 VBS and 3
        /// RTX. Any other ID ignores _param.
        /// </summary>
        public DCOLGetOmniSTARConfig(byte requestID, byte param)
			: base( DCOLSendDataID.GetOmniSTARConfig )
		{
            _requestID = requestID;
            _param = param;
        }

        /// <summary>
        /// Fills the fields that the GetConfig and SetConfig cases read; _param stays 0.
        /// </summary>
        public DCOLGetOmniSTARConfig(byte requestID, byte mode, byte selectedSV, 
                                     uint frequencyHZ, ushort bitRate)
			: base( DCOLSendDataID.GetOmniSTARConfig )
		{
            _requestID = requestID;
            _mode = mode;
            _selectedSV = selectedSV;
            _frequencyHZ = frequencyHZ;
            _bitRate = bitRate;
		}

		#region ICloneableObject Members

		public override object Clone()
		{
			return new DCOLGetOmniSTARConfig(this);
		}

		#endregion

		#region IFrameSendData Members

        protected override void BuildFrame(IDCOLSendFrame frame)
        {
            frame.Add(_requestID);
            switch (_requestID)
            {
                case (byte)RequestIDType.GetConfig:
                    frame.Add(_mode);
                    frame.Add(_selectedSV);
                    frame.Add(_frequencyHZ);
                    frame.Add(_bitRate);
                    break;

                case (byte)RequestIDType.SetConfig:
                    frame.Add(_mode);
                    frame.Add(_selectedSV);
                    // This extra byte makes a SetConfig frame one byte longer than a GetConfig
                    // frame with the same field values.
                    frame.Add((byte)0);  // Override mode. No longer used - always send 0
                    frame.Add(_frequencyHZ);
                    frame.Add(_bitRate);
                    break;

                case (byte)RequestIDType.GetSVIDList:
                    frame.Add(_param);                // 1 = HP List, 2 = VBS List, 3 = RTX List.
                    break;
            }
        }

		#endregion

		#region Private members

        private DCOLGetOmniSTARConfig(DCOLGetOmniSTARConfig other)
            : base(other)
        {
            this._requestID = other._requestID;
            this._param = other._param;
            this._mode = other._mode;
            this._selectedSV = other._selectedSV;
            this._frequencyHZ = other._frequencyHZ;
            this._bitRate = other._bitRate;
        }

		#endregion

        #region Private vars

        byte _requestID;
        byte _param;
        byte _mode;
        byte _selectedSV;
        uint _frequencyHZ;
        ushort _bitRate;

        #endregion
	}
}
