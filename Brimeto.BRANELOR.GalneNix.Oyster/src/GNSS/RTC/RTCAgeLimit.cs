/*
 * RTC age limit choices for IRTCSettings.RTCAgeLimit; values are implicit, from None at 0 to
 * FourMinutes at 6.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    public enum RTCAgeLimit
    {
        None,
        FifteenSeconds,
        TwentySeconds,
        TwentyFiveSeconds,
        OneMinute,
        TwoMinutes,
        FourMinutes
    }
}
