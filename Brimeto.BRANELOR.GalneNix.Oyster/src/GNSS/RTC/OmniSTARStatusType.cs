/*
 * OmniSTAR RTC status values; None, the first member, is the default zero.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    public enum OmniSTARStatusType
    {
        None,

        Off,

        Searching,

        Acquired,
    }
}
