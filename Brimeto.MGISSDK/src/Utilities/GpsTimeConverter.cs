using System;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Converts GPS seconds, counted from midnight on 6 January 1980, to and from UTC and local
    /// time, correcting for leap seconds.
    /// </summary>
    public static class GpsTimeConverter
    {
        private class LeapSecondCorrection
        {
            public LeapSecondCorrection(int day, int month, int year, int correction)
            {
                _utcDateTime = new DateTime(year, month, day);
                _correction = correction;
            }

            public DateTime _utcDateTime;
            public int _correction;
        }

        private static DateTime _midnight6Jan1980 = new DateTime(1980, 1, 6);

        /// <summary>
        /// Each entry is a UTC date and the total leap seconds in effect from that date onward.
        /// UtcCorrection takes the largest total whose date has passed, so entries must keep
        /// increasing totals. Times after the last entry keep its value of 18.
        /// </summary>
        private static LeapSecondCorrection[] _leapSecondCorrections = 
        {
            new LeapSecondCorrection(6, 1, 1980, 0),
            new LeapSecondCorrection(1, 7, 1981, 1),
            new LeapSecondCorrection(1, 7, 1982, 2),
            new LeapSecondCorrection(1, 7, 1983, 3),
            new LeapSecondCorrection(1, 7, 1985, 4),
            new LeapSecondCorrection(1, 1, 1988, 5),
            new LeapSecondCorrection(1, 1, 1990, 6),
            new LeapSecondCorrection(1, 1, 1991, 7),
            new LeapSecondCorrection(1, 7, 1992, 8),
            new LeapSecondCorrection(1, 7, 1993, 9),
            new LeapSecondCorrection(1, 7, 1994, 10),
            new LeapSecondCorrection(1, 1, 1996, 11),
            new LeapSecondCorrection(1, 7, 1997, 12),
            new LeapSecondCorrection(1, 1, 1999, 13),
            new LeapSecondCorrection(1, 1, 2006, 14),
            new LeapSecondCorrection(1, 1, 2009, 15),
            new LeapSecondCorrection(1, 7, 2012, 16),
            new LeapSecondCorrection(1, 7, 2015, 17),
            new LeapSecondCorrection(1, 1, 2017, 18),
        };

        public static DateTime ToUtc(double gpsTime)
        {
            // Make the initial conversion assuming no leap second corrections
            DateTime utcDateTime = _midnight6Jan1980.AddSeconds(gpsTime);

            // Apply the leap second correction, which is constant for a 6 month period, to get the real UTC time
            DateTime dateTime = utcDateTime.AddSeconds(-UtcCorrection(utcDateTime));

            return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
        }

        public static double FromUtc(DateTime utcDateTime)
        {
            // Apply the leap second correction, which is constant for a 6 month period, to get the GPS time
            double gpsTime = utcDateTime.AddSeconds(UtcCorrection(utcDateTime)).Subtract(_midnight6Jan1980).TotalSeconds;
            return gpsTime;
        }

        public static DateTime AsLocalTime(double gpsTime)
        {
            DateTime dateTime = ToUtc(gpsTime).ToLocalTime();
            return dateTime;
        }

        /// <summary>
        /// The result has no leap-second correction and DateTimeKind.Unspecified. For recent times
        /// it is 18 seconds ahead of ToUtc.
        /// </summary>
        public static DateTime AsDateTime(double gpsTime)
        {
            // We aren't computing a localtime, just a dropped UTC or DateTime value
            DateTime dateTime = _midnight6Jan1980.AddSeconds(gpsTime);
            return dateTime;
        }

        public static string AsString(double? gpsTime)
        {
            return AsString(gpsTime, "G");
        }

        public static string AsString(double? gpsTime, string format)
        {
            // AsString formats the uncorrected AsDateTime value. AsLocalTimeString formats the
            // corrected local time. The two can differ by both the leap seconds and the zone
            // offset.
            return gpsTime == null ? Punctuation.UnknownSymbol : AsDateTime((double)gpsTime).ToString(format);
        }

        public static string AsLocalTimeString(double? gpsTime)
        {
            return AsLocalTimeString(gpsTime, "G");
        }

        public static string AsLocalTimeString(double? gpsTime, string format)
        {
            return gpsTime != null ? ToUtc((double)gpsTime).ToLocalTime().ToString(format) : Punctuation.UnknownSymbol;
        }

        private static int UtcCorrection(DateTime utcDateTime)
        {
            int correction = 0;

            foreach (LeapSecondCorrection leapSecondCorrection in _leapSecondCorrections)
            {
                // The entry date is compared with the given time. The later dates with larger
                // totals win.
                if (leapSecondCorrection._utcDateTime <= utcDateTime && correction < leapSecondCorrection._correction)
                {
                    correction = leapSecondCorrection._correction;
                }
            }

            return correction;
        }

        private static int UtcCorrection(double gpsTime)
        {
            int correction = 0;

            foreach (LeapSecondCorrection leapSecondCorrection in _leapSecondCorrections)
            {
                if (leapSecondCorrection._utcDateTime <= ToUtc(gpsTime).AddSeconds(-leapSecondCorrection._correction) && 
                    correction < leapSecondCorrection._correction)
                {
                    correction = leapSecondCorrection._correction;
                }
            }

            return correction;
        }
    }
}
