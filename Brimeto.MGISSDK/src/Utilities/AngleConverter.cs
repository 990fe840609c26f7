using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Converts angles between radians and other units, formats them for display and parses typed
    /// angles back into radians. It is the angle counterpart of DistanceConverter: Format takes
    /// radians, Parse returns radians (NaN when the text is not an angle).
    /// </summary>
    public class AngleConverter
    {
        private AngleUnits _units = AngleUnits.Degrees;
        private AngleFormatOption _formatOption = AngleFormatOption.DecimalDegrees;
        private int _digitsOfPrecision;
        private bool _showUnits;                    // Whether or not to output the units
        private bool _insertSpaces;                 // Whether there are spaces between the parts and the units

        public AngleConverter()
        {
            SetDefaults();
        }

        public AngleConverter(AngleUnits units)
        {
            Units = units;
            SetDefaults();
        }

        public AngleConverter(AngleFormatOption formatOption)
        {
            FormatOption = formatOption;
            SetDefaults();
        }

        private void SetDefaults()
        {
            ShowUnits = DefaultShowUnitsForFormatOption(FormatOption);
            InsertSpaces = DefaultInsertSpacesForFormatOption(FormatOption);
            // -1 means the default number of decimals for the format option.
            DigitsOfPrecision = -1;
        }

        /// <summary>
        /// The units of FromRadians/ToRadians and of unitless text given to Parse. Setting it moves
        /// FormatOption to a matching option (degrees keep a degrees option already chosen).
        /// </summary>
        public AngleUnits Units
        {
            get { return _units; }
            set
            {
                _units = value;
                if (value == AngleUnits.Radians)
                    _formatOption = AngleFormatOption.DecimalRadians;
                else if (value == AngleUnits.Gons)
                    _formatOption = AngleFormatOption.DecimalGons;
                else if (_formatOption == AngleFormatOption.DecimalRadians || _formatOption == AngleFormatOption.DecimalGons)
                    _formatOption = AngleFormatOption.DecimalDegrees;
            }
        }

        /// <summary>
        /// How Format writes angles. Setting it moves Units to the option's units.
        /// </summary>
        public AngleFormatOption FormatOption
        {
            get { return _formatOption; }
            set
            {
                _formatOption = value;
                _units = UnitsOfFormatOption(value);
            }
        }

        public int DigitsOfPrecision
        {
            get { return _digitsOfPrecision; }
            set { _digitsOfPrecision = value; }
        }

        public bool ShowUnits
        {
            get { return _showUnits; }
            set { _showUnits = value; }
        }

        public bool InsertSpaces
        {
            get { return _insertSpaces; }
            set { _insertSpaces = value; }
        }

        public double FromRadians(double radians)
        {
            return FromRadians(radians, Units);
        }

        public static double FromRadians(double radians, AngleUnits units)
        {
            switch (units)
            {
                case AngleUnits.Degrees:
                    return radians*180.0/Math.PI;
                case AngleUnits.Gons:
                    return radians*200.0/Math.PI;
                default:
                    return radians;
            }
        }

        public double ToRadians(double angleInUnits)
        {
            return ToRadians(angleInUnits, Units);
        }

        public static double ToRadians(double angleInUnits, AngleUnits units)
        {
            switch (units)
            {
                case AngleUnits.Degrees:
                    return angleInUnits*Math.PI/180.0;
                case AngleUnits.Gons:
                    return angleInUnits*Math.PI/200.0;
                default:
                    return angleInUnits;
            }
        }

        public static AngleUnits UnitsOfFormatOption(AngleFormatOption formatOption)
        {
            switch (formatOption)
            {
                case AngleFormatOption.DecimalRadians:
                    return AngleUnits.Radians;
                case AngleFormatOption.DecimalGons:
                    return AngleUnits.Gons;
                default:
                    return AngleUnits.Degrees;
            }
        }

        public static bool DefaultShowUnitsForFormatOption(AngleFormatOption formatOption)
        {
            // Radians are shown as a plain number; every other option shows its symbols.
            return formatOption != AngleFormatOption.DecimalRadians;
        }

        public static bool DefaultInsertSpacesForFormatOption(AngleFormatOption formatOption)
        {
            // Decimal degrees read as 45.5°, the others as 45° 30' 15", 50 grad.
            return formatOption != AngleFormatOption.DecimalDegrees;
        }

        public virtual string Format(double angle)
        {
            return Format(angle, FormatOption, DigitsOfPrecision, ShowUnits, InsertSpaces);
        }

        /// <summary>
        /// Formats an angle given in radians. digitsOfPrecision is the number of decimals of the
        /// last part (-1 for the option's default); the parts are rounded together, so 59.99999"
        /// carries into the minutes.
        /// </summary>
        public static string Format(double angle, AngleFormatOption formatOption, int digitsOfPrecision,
            bool showUnits, bool insertSpaces)
        {
            if (double.IsNaN(angle))
                return Punctuation.UnknownSymbol;

            string sign = (angle < 0) ? "-" : "";
            double value = Math.Abs(FromRadians(angle, UnitsOfFormatOption(formatOption)));
            string separator = insertSpaces ? " " : "";

            switch (formatOption)
            {
                case AngleFormatOption.DegreesMinutes:
                {
                    int digits = (digitsOfPrecision < 0 ? 6 : digitsOfPrecision);
                    decimal totalMinutes = Math.Round((decimal) value*60m, digits);
                    decimal degrees = Math.Floor(totalMinutes/60m);
                    decimal minutes = totalMinutes - degrees*60m;
                    if (!showUnits)
                        return sign + degrees.ToString("F0") + " " + minutes.ToString("F" + digits);
                    return sign + degrees.ToString("F0") + Punctuation.DegreesSymbol + separator +
                           minutes.ToString("F" + digits) + Punctuation.MinutesSymbol;
                }

                case AngleFormatOption.DegreesMinutesSeconds:
                {
                    int digits = (digitsOfPrecision < 0 ? 4 : digitsOfPrecision);
                    decimal totalSeconds = Math.Round((decimal) value*3600m, digits);
                    decimal degrees = Math.Floor(totalSeconds/3600m);
                    decimal minutes = Math.Floor((totalSeconds - degrees*3600m)/60m);
                    decimal seconds = totalSeconds - degrees*3600m - minutes*60m;
                    if (!showUnits)
                        return sign + degrees.ToString("F0") + " " + minutes.ToString("F0") + " " + seconds.ToString("F" + digits);
                    return sign + degrees.ToString("F0") + Punctuation.DegreesSymbol + separator +
                           minutes.ToString("F0") + Punctuation.MinutesSymbol + separator +
                           seconds.ToString("F" + digits) + Punctuation.SecondsSymbol;
                }

                default:
                {
                    int digits = (digitsOfPrecision >= 0 ? digitsOfPrecision : (formatOption == AngleFormatOption.DecimalRadians ? 10 : 8));
                    string text = sign + value.ToString("F" + digits);
                    if (showUnits)
                        text += separator + UnitsSymbol(formatOption);
                    return text;
                }
            }
        }

        private static string UnitsSymbol(AngleFormatOption formatOption)
        {
            switch (formatOption)
            {
                case AngleFormatOption.DecimalRadians:
                    return Properties.Resources.RadiansSymbol;
                case AngleFormatOption.DecimalGons:
                    return Properties.Resources.GonsSymbol;
                default:
                    return Punctuation.DegreesSymbol;
            }
        }

        public virtual double Parse(string text)
        {
            return Parse(text, Units, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Parses an angle and returns it in radians, or NaN when the text is not an angle. Text
        /// ending in the radians or gons symbol is read in those units; degrees, minutes and
        /// seconds are read when a degrees, minutes or seconds symbol is there or there are two or
        /// three numbers; a single number without units is read in defaultUnits.
        /// </summary>
        public static double Parse(string text, AngleUnits defaultUnits, CultureInfo cultureToUse)
        {
            text = text.Trim();

            bool isNegative = false;
            if (text.StartsWith("-") || text.StartsWith("+"))
            {
                isNegative = text.StartsWith("-");
                text = text.Substring(1).Trim();
            }

            // Gons first: "grad" ends in "rad".
            AngleUnits? units = null;
            if (text.EndsWith(Properties.Resources.GonsSymbol, StringComparison.OrdinalIgnoreCase))
                units = AngleUnits.Gons;
            else if (text.EndsWith(Properties.Resources.RadiansSymbol, StringComparison.OrdinalIgnoreCase))
                units = AngleUnits.Radians;

            string number = @"\d+(?:" + Regex.Escape(cultureToUse.NumberFormat.NumberDecimalSeparator) + @"\d*)?";
            double value;
            if (units != null)
            {
                string symbol = (units == AngleUnits.Radians) ? Properties.Resources.RadiansSymbol : Properties.Resources.GonsSymbol;
                string valueText = text.Substring(0, text.Length - symbol.Length).Trim();
                if (!Regex.IsMatch(valueText, "^" + number + "$"))
                    return double.NaN;
                value = ToRadians(double.Parse(valueText, cultureToUse), (AngleUnits) units);
            }
            else
            {
                string pattern = "^(?<d>" + number + @")\s*(?<ds>" + Regex.Escape(Punctuation.DegreesSymbol) + @")?\s*" +
                                 "(?:(?<m>" + number + @")\s*(?:" + Regex.Escape(Punctuation.MinutesSymbol) + @")?\s*" +
                                 "(?:(?<s>" + number + @")\s*(?:" + Regex.Escape(Punctuation.SecondsSymbol) + ")?)?)?$";
                Match match = Regex.Match(text, pattern, RegexOptions.IgnoreCase);
                if (!match.Success)
                    return double.NaN;

                double degrees = double.Parse(match.Groups["d"].Value, cultureToUse);
                if (!match.Groups["ds"].Success && !match.Groups["m"].Success)
                {
                    // A single number without units
                    value = ToRadians(degrees, defaultUnits);
                }
                else
                {
                    double minutes = match.Groups["m"].Success ? double.Parse(match.Groups["m"].Value, cultureToUse) : 0;
                    double seconds = match.Groups["s"].Success ? double.Parse(match.Groups["s"].Value, cultureToUse) : 0;
                    if (minutes >= 60 || seconds >= 60)
                        return double.NaN;
                    value = ToRadians(degrees + minutes/60.0 + seconds/3600.0, AngleUnits.Degrees);
                }
            }

            return isNegative ? -value : value;
        }
    }
}
