/*
 * Compile-time constants for GPS time: a start date, week counts and a UTC offset in seconds.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
	public static class GPSDateTimeConstants
	{
		public const byte DayStart = 6;
		public const byte MonthStart = 1;
		public const ushort YearStart = 1980;
		public const ushort TruncatedWeekStart = 1024;
		public const ushort MinimumValidWeek = 1594;
		public const byte UTCOffsetSecs = 17;
	}
}
