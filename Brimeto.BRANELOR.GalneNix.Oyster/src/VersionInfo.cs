/*
 * Represents a version as one double, major plus minor divided by 100, with an optional date.
 * Major and Minor are read back from Value, and each setter rebuilds Value from the other part.
 * AtLeast compares the number first and then the date. The string constructor and ToString use
 * invariant-culture formats.
 */
using System;
using System.Globalization;

using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Oyster implementation of IVersionInfo interface.
    /// </summary>
    public sealed class VersionInfo : IVersionInfo
    {
        #region IVersionInfo interface members

        public double Value { get; set; }

        public DateTime? Date { get; set; }

        public int Major
        {
            get
            {
                // Truncation gives the integer part: 4.51 gives 4.
                return (int)Value;
            }
            set
            {
                // Keeps the current minor: setting Major to 5 on 4.51 gives 5.51.
                int minor = this.Minor;
                Value = (double)value + ((double)minor / 100D);
            }
        }

        public int Minor
        {
            get
            {
                // Rounded rather than truncated because 4.51 % 1 is slightly below 0.51 in binary;
                // scaled and rounded it gives 51. Minor values above 99 carry into Major, since 4
                // + 105/100 is 5.05.
                return (int)Math.Round((Value % 1D) * 100D);
            }
            set
            {
                int major = this.Major;
                Value = (double)major + ((double)value / 100D);
            }
        }

        #endregion

        #region Constructors

        public VersionInfo(double value)
        {
            Value = value;
            Date = null;
        }

        /// <summary>
        /// Minor is in hundredths: (4, 51) gives 4.51, and (4, 5) gives 4.05, not 4.5.
        /// </summary>
        public VersionInfo(int major, int minor)
        {
            Value = (double)major + ((double)minor / 100D);
            Date = null;
        }

        public VersionInfo(double value, int year, int month, int day)
        {
            Value = value;
            Date = new DateTime (year, month, day);
        }

        public VersionInfo(double value, DateTime dateTime)
        {
            Value = value;
            Date = dateTime;
        }

        public VersionInfo(int major, int minor, int year, int month, int day)
        {
            Value = (double)major + ((double)minor / 100D);
            Date = new DateTime(year, month, day);
        }

        /// <summary>
        /// Creates a VersionInfo from a string such as "4.51 9/11/2008".
        /// </summary>
        public VersionInfo(string version)
        {
            // The first space-separated token is the number and the second the date, and any later
            // tokens are ignored. An empty string yields one empty token, which double.Parse
            // rejects, and a double space yields an empty date token, which DateTime.Parse
            // rejects.
            string[] parsed = version.Trim().Split(new char[] { ' ' });

            if (parsed.Length > 0)
            {
                Value = double.Parse(parsed[0], NumberFormatInfo.InvariantInfo);
            }

            if (parsed.Length > 1)
            {
                // Invariant culture reads the first date field as the month.
                Date = DateTime.Parse(parsed[1], DateTimeFormatInfo.InvariantInfo);
            }
        }

        #endregion

        #region IVersionInfo implementation
        
        /// <summary>
        /// A lower number always fails; otherwise an undated version passes, and a dated one must
        /// not be earlier than the minimum's date. So 5.0 with a date one year before that of a 4.0
        /// minimum fails, while a minimum without a date makes the date comparison false and the
        /// check passes.
        /// </summary>
        public bool AtLeast(IVersionInfo minimum)
        {
            if (this.Value < minimum.Value)
            {
                return false;
            }

            if (Date == null)
            {
                return true;
            }

            if (Date < minimum.Date)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an undated minimum, so only the number is compared.
        /// </summary>
        public bool AtLeast(int major, int minor)
        {
            return this.AtLeast(new VersionInfo (major, minor));
        }

        public bool AtLeast(int major, int minor, int year, int month, int day)
        {
            return this.AtLeast(new VersionInfo (major, minor, year, month, day));
        }

        public object Clone()
        {
            return new VersionInfo(this);
        }

        #endregion

        #region Parsing

        public override string ToString()
        {
            if (Date != null)
            {
                // The invariant short date pattern writes the month first, with two-digit month
                // and day, after the number and a space.
                string result = string.Format(NumberFormatInfo.InvariantInfo, "{0} ", Value);
                result += Date.Value.ToString("d", DateTimeFormatInfo.InvariantInfo);
                return result;
            }
            else
            {
                return string.Format(NumberFormatInfo.InvariantInfo, "{0}", Value);
            }
        }

        #endregion

        private VersionInfo(VersionInfo other)
        {
            this.Value = other.Value;
            this.Date = other.Date;
        }
    }
}
