namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
	/// <summary>
	/// RTK Radio Base Mode Types.
	/// What UHF base transmission is configured to.
	/// </summary>
	public enum RTKRadioBaseModeType
	{
		/// <summary>
		/// RTKRadioBaseModeType_TT450s_4800.
		/// Trimtalk 450 Series of Radios.
		/// </summary>
		RTKRadioBaseModeType_TT450s_4800,
		/// <summary>
		/// RTKRadioBaseModeType_TT450s_9600.
		/// Trimtalk 450 Series of Radios.
		/// </summary>
		RTKRadioBaseModeType_TT450s_9600,
		/// <summary>
		/// RTKRadioBaseModeType_TTII_4800.
		/// Trimtalk II Series of Radios.
		/// </summary>
		RTKRadioBaseModeType_TTII_4800,
	}

	/// <summary>
	/// RTK Radio cannot search reason type.
	/// </summary>
	public enum RTKRadioCannotSearchReasonType
	{
		/// <summary>
		/// RTKRadioCannotSearchReasonType_Unknown.
		/// </summary>
		RTKRadioCannotSearchReasonType_Unknown,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_RTK1CannotAutoInitialise.
		/// </summary>
		RTKRadioCannotSearchReasonType_RTK1CannotAutoInitialise,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_SearchDisabled.
		/// </summary>
		RTKRadioCannotSearchReasonType_SearchDisabled,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_NotStatic.
		/// </summary>
		RTKRadioCannotSearchReasonType_NotStatic,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_LessThan5CommonSVs.
		/// </summary>
		RTKRadioCannotSearchReasonType_LessThan5CommonSVs,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_InsufficientMeasurementAveraging.
		/// </summary>
		RTKRadioCannotSearchReasonType_InsufficientMeasurementAveraging,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_InsufficientL2Measurements.
		/// </summary>
		RTKRadioCannotSearchReasonType_InsufficientL2Measurements,
		/// <summary>
		/// RTKRadioCannotSearchReasonType_CancelledPoorPropagationRatio.
		/// </summary>
		RTKRadioCannotSearchReasonType_CancelledPoorPropagationRatio,
	}

	/// <summary>
	/// RTK Radio Error Status Type.
	/// </summary>
	public enum RTKRadioErrorStatusType
	{
		/// <summary>
		/// RTKRadioErrorStatusType_NoError.
		/// </summary>
		RTKRadioErrorStatusType_NoError,
		/// <summary>
		/// RTKRadioErrorStatusType_RMSExceedsThreshold.
		/// </summary>
		RTKRadioErrorStatusType_RMSExceedsThreshold
	}

	/// <summary>
	/// RTK Radio Flag Types.
	/// </summary>
	public enum RTKRadioFlagType
	{
		/// <summary>
		/// RTKRadioFlagType_DontRestartRoverRTK.
		/// </summary>
		RTKRadioFlagType_DontRestartRoverRTK = 0,

		/// <summary>
		/// RTKRadioFlagType_UseCMRFromStationOnly.
		/// </summary>
		RTKRadioFlagType_UseCMRFromStationOnly
	}

	/// <summary>
	/// RTK Radio INS Mode Types.
	/// </summary>
	public enum RTKRadioINSModeType
	{
		/// <summary>
		/// RTKRadioINSModeType_RTK.
		/// </summary>
		RTKRadioINSModeType_RTK,
		/// <summary>
		/// RTKRadioINSModeType_INSRTK.
		/// </summary>
		RTKRadioINSModeType_INSRTK,
		/// <summary>
		/// RTKRadioINSModeType_INS.
		/// </summary>
		RTKRadioINSModeType_INS,
	}

	/// <summary>
	/// RTK Radio mode types.
	/// </summary>
	public enum RTKRadioModeType
	{
		/// <summary>
		/// RTKRadioModeType_Static.
		/// </summary>
		RTKRadioModeType_Static,
		/// <summary>
		/// RTKRadioModeType_Roving.
		/// </summary>
		RTKRadioModeType_Roving
	}

	/// <summary>
	/// RTK Radio no position reason type.
	/// </summary>
	public enum RTKRadioNoPositionReasonType
	{
		/// <summary>
		/// RTKRadioNoPositionReasonType_RadioLinkDown.
		/// </summary>
		RTKRadioNoPositionReasonType_RadioLinkDown,
		/// <summary>
		/// RTKRadioNoPositionReasonType_DataNotSynced.
		/// </summary>
		RTKRadioNoPositionReasonType_DataNotSynced,
		/// <summary>
		/// RTKRadioNoPositionReasonType_LessThan4ComonSatellites.
		/// </summary>
		RTKRadioNoPositionReasonType_LessThan4ComonSatellites,
		/// <summary>
		/// RTKRadioNoPositionReasonType_NoBaseCoordinates.
		/// </summary>
		RTKRadioNoPositionReasonType_NoBaseCoordinates,
		/// <summary>
		/// RTKRadioNoPositionReasonType_LockedOnSignal.
		/// </summary>
		RTKRadioNoPositionReasonType_LockedOnSignal,
		/// <summary>
		/// RTKRadioNoPositionReasonType_ChannelDisabled.
		/// </summary>
		RTKRadioNoPositionReasonType_ChannelDisabled,
		/// <summary>
		/// RTKRadioNoPositionReasonType_PDOPTooHigh.
		/// </summary>
		RTKRadioNoPositionReasonType_PDOPTooHigh,
		/// <summary>
		/// RTKRadioNoPositionReasonType_RTK2Failure.
		/// </summary>
		RTKRadioNoPositionReasonType_RTK2Failure,
		/// <summary>
		/// RTKRadioNoPositionReasonType_CodeObservationMismatch.
		/// </summary>
		RTKRadioNoPositionReasonType_CodeObservationMismatch
	}

	/// <summary>
	/// RTK Radio states.
	/// </summary>
	public enum RTKRadioStateType
	{
		/// <summary>
		/// RTKRadioStateType_Disabled.
		/// </summary>
		RTKRadioStateType_Disabled,
		/// <summary>
		/// RTKRadioStateType_NoRTKPosition.
		/// </summary>
		RTKRadioStateType_NoRTKPosition,
		/// <summary>
		/// RTKRadioStateType_UnableToSearch.
		/// </summary>
		RTKRadioStateType_UnableToSearch,
		/// <summary>
		/// RTKRadioStateType_Searching.
		/// </summary>
		RTKRadioStateType_Searching,
		/// <summary>
		/// RTKRadioStateType_Propagating.
		/// </summary>
		RTKRadioStateType_Propagating,
		/// <summary>
		/// RTKRadioStateType_Initialised.
		/// </summary>
		RTKRadioStateType_Initialised
	}

	/// <summary>
	/// RTX types.
	/// </summary>
	public enum RTXType
	{
		/// <summary>
		/// None.
		/// </summary>
		None,
		/// <summary>
		/// Stinger.
		/// </summary>
		Stinger,
		/// <summary>
		/// xFill.
		/// </summary>
		xFill,
		/// <summary>
		/// RAIN.
		/// </summary>
		RAIN,
		/// <summary>
		/// Standard.
		/// </summary>
		Standard,
		/// <summary>
		/// Lite.
		/// </summary>
		Lite,
		/// <summary>
		/// LiteL1.
		/// </summary>
		LiteL1
	}

	/// <summary>
	/// The Corrections source for a RTK based solution
	/// </summary>
	public enum SourceBaseType
	{
		/// <summary>
		/// Automatically select between available sources based on profile settings.
		/// </summary>
		Auto = 0,
		/// <summary>
		/// Use Single Base corrections only
		/// </summary>
		SingleBase,

		/// <summary>
		/// Use VRS Corrections only
		/// </summary>
		VRS
	}

	/// <summary>
	/// The choice of TectonicPlate
	/// </summary>
	public enum TectonicPlateType : byte
	{
		/// <summary>
		/// if we allow, the LIS can figure out the tectonic plate it is on and automatically adjust the ITRF base epoch to be the appropriate one (for the OS currently in use)
		/// </summary>
		Auto = 0
	}
}
