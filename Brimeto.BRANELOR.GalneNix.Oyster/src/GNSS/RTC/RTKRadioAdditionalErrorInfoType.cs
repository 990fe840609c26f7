/*
 * Extra error detail carried in IRTKRadioErrorInfo.AdditionalErrorInfo, with explicit values 0 to
 * 4.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    public enum RTKRadioAdditionalErrorInfoType
    {
        /// <summary>
        /// Zero, so a default-initialised field reads as NotInitialised.
        /// </summary>
        RTKRadioAdditionalErrorInfoType_NotInitialised = 0,
        RTKRadioAdditionalErrorInfoType_UserSuppliedAPC = 1,
        RTKRadioAdditionalErrorInfoType_AutoInitialisedStatic = 2,
        RTKRadioAdditionalErrorInfoType_RealTimeFastStatic = 3,
        RTKRadioAdditionalErrorInfoType_RealTimeOTF = 4
    }
}
