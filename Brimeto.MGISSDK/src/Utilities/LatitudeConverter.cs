/*
 * Formats and parses latitudes as an unsigned angle followed by a north or south hemisphere
 * symbol, and leaves the angle text itself to the AngleConverter base class. Format normalizes the
 * value and adds the symbol that matches its sign. Parse splits the input with a culture-specific
 * regex into angle text and an optional trailing symbol, parses the angle through AngleConverter,
 * and negates it for south. The regex is built on demand and cached in static fields together with
 * the culture it was built for.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Brimeto.MGISSDK.Utilities
{
    public class LatitudeConverter : AngleConverter
    {
        /// <summary>
        /// Shared by all instances. GetLatitudeRegex rebuilds it whenever a different culture is
        /// requested.
        /// </summary>
        private static Regex _latitudeRegex = null;
        private static CultureInfo _regexCulture = null;

        public LatitudeConverter()
        {
        }

        public LatitudeConverter(AngleUnits units) : base(units)
        {
        }

        public LatitudeConverter (AngleFormatOption formatOption)
            : base(formatOption)
        {
        }

        public override string Format(double angle)
        {
            return Format(angle, FormatOption, DigitsOfPrecision, ShowUnits, InsertSpaces);
        }

        public static string Format(double angle, AngleFormatOption formatOption)
        {
            return Format(angle, 
                          formatOption, 
                          -1, 
                          DefaultShowUnitsForFormatOption(formatOption), 
                          DefaultInsertSpacesForFormatOption(formatOption));
        }

        public static string Format (double angle, AngleFormatOption formatOption, 
                                     int digitsOfPrecision, bool showUnits, bool insertSpaces)
        {
            if (double.IsNaN(angle))
                return Punctuation.UnknownSymbol;

            double normalizedAngle = AngleUtilities.NormalizeLatitude(angle);

            // Regular radians just uses the double
            if (formatOption == AngleFormatOption.DecimalRadians)
            {
                return AngleConverter.Format (normalizedAngle, formatOption, digitsOfPrecision, showUnits, insertSpaces);
            }

            // All other formats are absolute, positive values followed by a hemisphere symbol
            string text = AngleConverter.Format (Math.Abs (normalizedAngle), formatOption, digitsOfPrecision, showUnits, insertSpaces);
            // A normalized value of zero counts as north. For example, -12.5 is formatted from
            // 12.5 and then gets the south symbol.
            text += (normalizedAngle >= 0 ? Punctuation.NorthSymbol : Punctuation.SouthSymbol);

            return text;
        }

        public override double Parse(string text)
        {
            return Parse(text, Units);
        }

        public static double Parse(string text, AngleUnits defaultUnits)
        {
            return Parse(text, defaultUnits, CultureInfo.CurrentCulture);
        }

        public static double Parse(string text, AngleUnits defaultUnits, CultureInfo cultureToUse)
        {
            const double valueDefault = 0;

            // If something goes wrong set the value to NAN and return it
            double value = valueDefault;

            Match match = GetLatitudeRegex(cultureToUse).Match(text.Trim().ToUpper());
            if (!match.Success)
                return double.NaN;

            string angleText = match.Groups["angle"].Value;
            // Input that holds only a hemisphere symbol leaves the angle group empty and yields
            // NaN.
            if (string.IsNullOrEmpty(angleText))
                return double.NaN;

            value = AngleConverter.Parse(angleText, defaultUnits, cultureToUse);
            if (double.IsNaN(value))
                return double.NaN;

            string hemisphere = match.Groups["hemisphere"].Value;
            // Only the south symbol flips the sign. North or no symbol keeps whatever sign the
            // angle text carried, so "-10" gives -10, while "-10" followed by the south symbol
            // gives +10.
            if (hemisphere == Punctuation.GetSouthSymbol(cultureToUse))
                value = -value;

            return value;
        }

        private static Regex GetLatitudeRegex(CultureInfo culture)
        {
            // If the user changes the culture while the app is running we need to re-calc the regex to make sure
            // we are looking  for the correct N or S symbols
            if (_latitudeRegex == null || !_regexCulture.Equals(culture))
            {
                _regexCulture = culture;

                string references = Regex.Escape(Punctuation.GetNorthSymbol(culture)) +
                                    Regex.Escape(Punctuation.GetSouthSymbol(culture));

                // The angle is any run of characters with no hemisphere symbol, and at most one
                // symbol may end the string. A symbol written before the angle therefore fails the
                // match and Parse returns NaN. The greedy angle class also keeps any space that
                // comes before the symbol.
                string pattern = "^" + @"(?<angle>[^" + references + @"]*)" + @"\s*" + @"(?<hemisphere>[" +
                                 references + @"]?)" + @"$";
                _latitudeRegex = new Regex(pattern);
            }

            return _latitudeRegex;
        }
    }
}
