namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// OmniSTAR decoder state type
    /// </summary>
    public enum OmniSTARDecoderStateType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// InitialisationInProgress
        /// </summary>
        InitialisationInProgress,

        /// <summary>
        /// Initialised
        /// </summary>
        Initialised,

        /// <summary>
        /// UserAccessConfirmed
        /// </summary>
        UserAccessConfirmed,

        /// <summary>
        /// RTCDataReceived
        /// </summary>
        RTCDataReceived,

        /// <summary>
        /// DecoderReset
        /// </summary>
        DecoderReset,

        /// <summary>
        /// DecoderUnavailable
        /// </summary>
        DecoderUnavailable,

        /// <summary>
        /// NoRecentRTCDataReceived
        /// </summary>
        NoRecentRTCDataReceived,

        /// <summary>
        /// NeedUpdateFromMasterStation
        /// </summary>
        NeedUpdateFromMasterStation,

        /// <summary>
        /// NoOffShoreOperationPermitted
        /// </summary>
        NoOffShoreOperationPermitted,

        /// <summary>
        /// InvalidRegionOfOperation
        /// </summary>
        InvalidRegionOfOperation,

        /// <summary>
        /// InvalidSatelliteLink
        /// </summary>
        InvalidSatelliteLink
    }
}
