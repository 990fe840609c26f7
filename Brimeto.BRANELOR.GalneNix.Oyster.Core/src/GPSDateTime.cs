using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
    /// <summary>
    /// A GPS time: week since 6 January 1980 and milliseconds into the week, with the GPS-UTC
    /// offset (leap seconds) that turns it into UTC.
    /// </summary>
    public class GPSDateTime
    {
        private static readonly DateTime GPSStart = new DateTime(GPSDateTimeConstants.YearStart,
            GPSDateTimeConstants.MonthStart, GPSDateTimeConstants.DayStart, 0, 0, 0, DateTimeKind.Utc);

        public GPSDateTime(GPSDateTime other)
            : this(other.Week, other.TimeOfWeekMS, other.UTCOffsetSecs)
        {
        }

        /// <summary>
        /// The start of the given day counted from the GPS start (day 0 is 6 January 1980).
        /// </summary>
        public GPSDateTime(ushort daysFromGPSStart)
            : this((ushort)(daysFromGPSStart / DateTimeConstants.WeekDays),
                   (uint)(daysFromGPSStart % DateTimeConstants.WeekDays) * DateTimeConstants.DayMS)
        {
        }

        public GPSDateTime(ushort week, uint timeOfWeekMS)
            : this(week, timeOfWeekMS, GPSDateTimeConstants.UTCOffsetSecs)
        {
        }

        public GPSDateTime(ushort week, uint timeOfWeekMS, ushort utcOffsetSecs)
        {
            Week = week;
            TimeOfWeekMS = timeOfWeekMS;
            UTCOffsetSecs = utcOffsetSecs;
        }

        public ushort Week { get; private set; }

        public uint TimeOfWeekMS { get; private set; }

        public ushort UTCOffsetSecs { get; private set; }

        /// <summary>
        /// Milliseconds since the GPS start.
        /// </summary>
        public ulong TimeMS
        {
            get { return (ulong)Week * DateTimeConstants.WeekMS + TimeOfWeekMS; }
        }

        /// <summary>
        /// The time on the GPS scale, without the leap seconds taken off.
        /// </summary>
        public DateTime ToDateTime()
        {
            return GPSStart.AddMilliseconds(TimeMS);
        }

        public DateTime ToUTC()
        {
            return ToDateTime().AddSeconds(-UTCOffsetSecs);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}ms ({2:u})", Week, TimeOfWeekMS, ToUTC());
        }

        public static implicit operator DateTime(GPSDateTime gpsDateTime)
        {
            return gpsDateTime.ToUTC();
        }

        public static GPSDateTime FromUTC(DateTime utc)
        {
            return FromUTC(utc, GPSDateTimeConstants.UTCOffsetSecs);
        }

        public static GPSDateTime FromUTC(DateTime utc, ushort utcOffsetSecs)
        {
            var gpsMS = (ulong)(utc.AddSeconds(utcOffsetSecs) - GPSStart).Ticks / TimeSpan.TicksPerMillisecond;
            return new GPSDateTime((ushort)(gpsMS / DateTimeConstants.WeekMS), (uint)(gpsMS % DateTimeConstants.WeekMS), utcOffsetSecs);
        }

        public static GPSDateTime FromSystemUTC()
        {
            return FromUTC(DateTime.UtcNow);
        }

        /// <summary>
        /// From an NMEA UTC time of day as sent (hhmmss.ss) and a date.
        /// </summary>
        public static GPSDateTime FromNMEAUTC(double utcTimeOfDay, byte day, byte month, ushort year)
        {
            int hours = (int)(utcTimeOfDay / 10000);
            int minutes = (int)(utcTimeOfDay / 100) % 100;
            double seconds = utcTimeOfDay - hours * 10000 - minutes * 100;
            var utc = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc)
                .AddHours(hours).AddMinutes(minutes).AddMilliseconds(Math.Round(seconds * 1000));
            return FromUTC(utc);
        }

        /// <summary>
        /// From a receiver's week and time of week in hundredths of a second. A week below
        /// MinimumValidWeek is a truncated (modulo 1024) week and is moved on by 1024 weeks until it is
        /// not. utcOffsetSecs GPSWalker.OffsetReference.Unknown means the offset is not known and the
        /// default one is used.
        /// </summary>
        public static GPSDateTime FromGPS(ushort week, uint timeOfWeek, ushort utcOffsetSecs)
        {
            uint fullWeek = week;
            while (fullWeek < GPSDateTimeConstants.MinimumValidWeek)
            {
                fullWeek += GPSDateTimeConstants.TruncatedWeekStart;
            }

            if (utcOffsetSecs == (ushort)GPSWalker.OffsetReference.Unknown)
            {
                utcOffsetSecs = GPSDateTimeConstants.UTCOffsetSecs;
            }

            return new GPSDateTime((ushort)fullWeek, timeOfWeek * 10, utcOffsetSecs);
        }
    }

    /// <summary>
    /// How a GPS week and time were tied to UTC.
    /// </summary>
    public static class GPSWalker
    {
        public enum OffsetReference : ushort
        {
            /// <summary>
            /// No GPS-UTC offset is known for the time.
            /// </summary>
            Unknown = ushort.MaxValue
        }
    }
}
