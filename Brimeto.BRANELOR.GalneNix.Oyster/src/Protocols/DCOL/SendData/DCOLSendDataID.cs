namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.SendData
{
	/// <summary>
	/// DCOLSendDataIDs.
	/// </summary>
	public enum DCOLSendDataID : ushort
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// GetStat1.
		/// </summary>
		GetStat1 = 8,

		/// <summary>
		/// GetRTKStat.
		/// </summary>
		GetRTKStat = 50,

		/// <summary>
		/// GetADStat.
		/// </summary>
		GetADStat = 65,

		/// <summary>
		/// CommOut.
		/// </summary>
		CommOut = 73,

		/// <summary>
		/// GetOpt.
		/// </summary>
		GetOpt = 74,

		/// <summary>
		/// SetIdle.
		/// </summary>
		SetIdle = 79,

		/// <summary>
		/// RTKCtrl.
		/// </summary>
		RTKCtrl = 82,

		/// <summary>
		/// ChannelControl.
		/// </summary>
		ChannelControl = 83,

		/// <summary>
		/// ResetRcvr.
		/// </summary>
		ResetRcvr = 88,

		/// <summary>
		/// PwrDwn.
		/// </summary>
		PwrDwn = 90,

		/// <summary>
		/// AppFile.
		/// </summary>
		AppFile = 100,

		/// <summary>
		/// ReqAppFile.
		/// </summary>
		ReqAppFile = 101,

		/// <summary>
		/// BreakReq.
		/// </summary>
		BreakReq = 111,

		/// <summary>
		/// Pipe.
		/// </summary>
		Pipe = 132,

		/// <summary>
		/// GeneralMsg.
		/// </summary>
		GeneralMsg = 153,

		/// <summary>
		/// SBASControl.
		/// </summary>
		SBASControl = 163,

		/// <summary>
		/// OmniSTAR config.
		/// </summary>
		GetOmniSTARConfig = 173,

		/// <summary>
		/// Challenge response.
		/// </summary>
		GetChallengeResponse = 182,

		/// <summary>
		/// OptionKeyOperation.
		/// </summary>
		OptionKeyOperation = 193
	}
}
