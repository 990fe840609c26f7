namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData
{
	/// <summary>
	/// DCOLReceivedDataIDs.
	/// </summary>
	public enum DCOLReceivedDataID
	{
		/// <summary>
		/// None.
		/// </summary>
		None = 0,

		/// <summary>
		/// ACK.
		/// </summary>
		ACK = 6,

		/// <summary>
		/// ENQ2.
		/// </summary>
		ENQ2 = 7,

		/// <summary>
		/// ACK2.
		/// </summary>
		ACK2 = 8,

		/// <summary>
		/// NAK.
		/// </summary>
		NAK = 21,
		/// <summary>
		/// Lone byte a receiver sends in place of ACK when a command needs a login first (value chosen
		/// here; no document in this code gives it).
		/// </summary>
		LoginIncomplete = 24,

		/// <summary>
		/// RecStat1.
		/// </summary>
		RecStat1 = 9,

		/// <summary>
		/// RTKStat.
		/// </summary>
		RTKStat = 51,

		/// <summary>
		/// GSOF.
		/// </summary>
		GSOF = 64,

		/// <summary>
		/// ADStat.
		/// </summary>
		ADStat = 65,

		/// <summary>
		/// RetOpt.
		/// </summary>
		RetOpt = 75,

		/// <summary>
		/// RawData.
		/// </summary>
		RawData = 87,

		/// <summary>
		/// BreakRet.
		/// </summary>
		BreakRet = 110,

		/// <summary>
		/// OmniSTARStatus.
		/// </summary>
		OmniSTARStatus = 173,

		/// <summary>
		/// ChallengeResponse.
		/// </summary>
		ChallengeResponse = 182,

		/// <summary>
		/// OptionKeyOperation.
		/// </summary>
		OptionKeyOperation = 193
	}
}
