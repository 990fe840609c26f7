/*
 * Time-unit conversion constants. MinuteMS (60000) still fits a ushort, whose maximum is 65535,
 * but HourMS (3600000) and every larger millisecond count need a uint.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
	public static class DateTimeConstants
	{
		public const byte HourMins = 60;
		public const byte DayHours = 24;
		public const byte WeekDays = 7;
		public const byte MinuteSecs = 60;
		public const ushort SecondMS = 1000;
		public const ushort MinuteMS = 60000;
		public const ushort HourSecs = 3600;
		public const uint HourMS = 3600000;
		public const uint DaySecs = 86400;
		public const uint DayMS = 86400000;
		public const uint WeekSecs = 604800;
		public const uint WeekMS = 604800000;
	}
}
