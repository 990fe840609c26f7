using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Brimeto.MGISSDK.Properties;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Converts distances between meters and other units, formats them for display and parses typed
    /// distances back into meters. Every conversion goes through the per-meter factor table built
    /// in the static constructor.
    /// </summary>
    public class DistanceConverter
    {
        /// <summary>
        /// Holds how many of each unit make one meter. FromMeters multiplies by the factor and
        /// ToMeters divides by it, so a unit missing from this table throws KeyNotFoundException in
        /// both.
        /// </summary>
        private static Dictionary<DistanceUnits, double> _distanceUnitsPerMeterMap;
        private static Dictionary<DistanceUnits, string> _distanceUnitsFormatMap;
        private static Dictionary<DistanceUnits, string> _distanceUnitsDescriptionMap;
        private static Regex _distanceRegex;
        private static CultureInfo _regexCulture;

        private DistanceUnits _units = DistanceUnits.Meters;
        /// <summary>
        /// When set, Format picks the unit by magnitude within this system. When null, it always
        /// uses _units.
        /// </summary>
        private UnitSystem? _system;                // If null covers ALL
        private int _digitsOfPrecision;
        private bool _showUnits;                    // Whether or not to output the units
        private bool _insertSpaces;                 // Whether there are spaces between the distance and the units

        private static Dictionary<DistanceUnits, string> DistanceUnitsFormatMap
        {
            get
            {
                // Built lazily on first use and never rebuilt. The static fields are not locked,
                // so two threads may both build the map, but they build identical content.
                if (_distanceUnitsFormatMap == null)
                {
                    Dictionary<DistanceUnits, string> map = new Dictionary<DistanceUnits, string>();

                    map.Add(DistanceUnits.Centimeters, Punctuation.CentimetersSymbol);
                    map.Add(DistanceUnits.Chains, Punctuation.ChainsSymbol);
                    map.Add(DistanceUnits.Feet, Punctuation.FeetSymbol);
                    map.Add(DistanceUnits.Inches, Punctuation.InchesSymbol);
                    map.Add(DistanceUnits.Kilometers, Punctuation.KilometersSymbol);
                    map.Add(DistanceUnits.Links, Punctuation.LinksSymbol);
                    map.Add(DistanceUnits.Meters, Punctuation.MetersSymbol);
                    map.Add(DistanceUnits.Miles, Punctuation.MilesSymbol);
                    map.Add(DistanceUnits.Millimeters, Punctuation.MillimetersSymbol);
                    map.Add(DistanceUnits.NamibianMeters, Punctuation.NamibianMetersSymbol);
                    map.Add(DistanceUnits.NauticalMiles, Punctuation.NauticalMilesSymbol);
                    map.Add(DistanceUnits.USSurveyFeet, Punctuation.USSurveyFeetSymbol);
                    map.Add(DistanceUnits.Yards, Punctuation.YardsSymbol);

                    _distanceUnitsFormatMap = map;
                }

                return _distanceUnitsFormatMap;
            }
        }

        private static Dictionary<DistanceUnits, string> DistanceUnitsDescriptionMap
        {
            get
            {
                if (_distanceUnitsDescriptionMap == null)
                {
                    Dictionary<DistanceUnits, string> map = new Dictionary<DistanceUnits, string>();

                    map.Add(DistanceUnits.Centimeters, Resources.Centimeters);
                    map.Add(DistanceUnits.Chains, Resources.Chains);
                    map.Add(DistanceUnits.Feet, Resources.Feet);
                    map.Add(DistanceUnits.Inches, Resources.Inches);
                    map.Add(DistanceUnits.Kilometers, Resources.Kilometers);
                    map.Add(DistanceUnits.Links, Resources.Links);
                    map.Add(DistanceUnits.Meters, Resources.Meters);
                    map.Add(DistanceUnits.Miles, Resources.Miles);
                    map.Add(DistanceUnits.Millimeters, Resources.Millimeters);
                    map.Add(DistanceUnits.NamibianMeters, Resources.NamibianMeters);
                    map.Add(DistanceUnits.NauticalMiles, Resources.NauticalMiles);
                    map.Add(DistanceUnits.USSurveyFeet, Resources.USSurveyFeet);
                    map.Add(DistanceUnits.Yards, Resources.Yards);

                    _distanceUnitsDescriptionMap = map;
                }

                return _distanceUnitsDescriptionMap;
            }
        }

        public DistanceConverter()
        {
            SetDefaults();
        }

        public DistanceConverter(DistanceUnits units)
        {
            SetDefaults();
            // Setting Units clears System through the property setter. The explicit null
            // afterwards changes nothing.
            Units = units;
            System = null;
        }

        public DistanceConverter(UnitSystem system)
        {
            SetDefaults();
            // Units is assigned first because its setter clears System. Assigning System
            // afterwards keeps it set.
            Units = DistanceUnits.Meters;
            System = system;
        }

        private void SetDefaults()
        {
            Units = DistanceUnits.Meters;
            System = UnitSystem.Metric;
            ShowUnits = true;
            InsertSpaces = true;
            // -1 means "choose digits by magnitude" in the system-based Format and "3 decimals" in
            // the unit-based Format.
            DigitsOfPrecision = -1;
        }

        public DistanceUnits Units
        {
            get { return _units; }
            set
            {
                _units = value;
                // Picking a fixed unit switches off automatic unit selection. To use a system
                // again, set System after setting Units.
                System = null;
            }
        }

        public UnitSystem? System
        {
            get { return _system; }
            set { _system = value; }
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

        public static UnitSystem ToUnitSystem(DistanceUnits distanceInUnits)
        {
            // Units not listed fall back to Metric.
            switch (distanceInUnits)
            {
                case DistanceUnits.Centimeters:
                case DistanceUnits.Kilometers:
                case DistanceUnits.Meters:
                case DistanceUnits.Millimeters:
                case DistanceUnits.NamibianMeters:
                    return UnitSystem.Metric;

                case DistanceUnits.Chains:
                case DistanceUnits.Feet:
                case DistanceUnits.Inches:
                case DistanceUnits.Links:
                case DistanceUnits.Miles:
                case DistanceUnits.NauticalMiles:
                case DistanceUnits.USSurveyFeet:
                case DistanceUnits.Yards:
                    return UnitSystem.US;

                default:
                    return UnitSystem.Metric;
            }
        }

        public double FromMeters(double distance)
        {
            return FromMeters(distance, Units);
        }

        public static double FromMeters(double distance, DistanceUnits units)
        {
            // Throws KeyNotFoundException for a unit that has no factor entry.
            return distance*_distanceUnitsPerMeterMap[units];
        }

        public double ToMeters(double distanceInUnits)
        {
            return ToMeters(distanceInUnits, Units);
        }

        public static double ToMeters(double distanceInUnits, DistanceUnits units)
        {
            return distanceInUnits/_distanceUnitsPerMeterMap[units];
        }

        public string Format(double distance)
        {
            // The cast to UnitSystem is safe only because this branch runs when System is
            // non-null.
            return System == null
                ? Format(distance, Units, DigitsOfPrecision, ShowUnits, InsertSpaces)
                : Format(distance, (UnitSystem) System, DigitsOfPrecision, ShowUnits, InsertSpaces);
        }

        /// <summary>
        /// This replicates the behavior of the DistanceConverter object using the defaults.
        /// </summary>
        public static string Format(double distance, UnitSystem units)
        {
            return Format(distance, units, -1, true, true);
        }

        /// <summary>
        /// This replicates the behavior of the DistanceConverter object using the parameters.
        /// </summary>
        /// <param name="digitsOfPrecision">
        /// The DistanceConverter class defaults to 3 digits of precision, but this function can 
        /// select a smaller number based on the magnitude of the distance.  The calling program can 
        /// also use this parameter (0 to 8) to override the function's choice and return a fixed number 
        /// of digits after the decimal.  If the calling program supplies this parameter, it ignores 
        /// all intermediate distance magnitude comparisons with following SIGNIFICANT branches.
        /// </param>
        public static string Format(double distance, UnitSystem system, int digitsOfPrecision, bool showUnits,
            bool insertSpaces)
        {
            if (double.IsNaN(distance))
                return Punctuation.UnknownSymbol;

            string text;
            DistanceUnits units;

            // The sign is removed first and added back at the end. This keeps the magnitude
            // thresholds and rounding working on positive numbers only. For example, -0.004 m
            // becomes "-" plus the text for 0.004 m.
            bool isNegative = (distance < 0);				// Because of rounding, need to handle values near 0 properly.
            if (isNegative)
            {
                distance = -distance;
            }

            if (system == UnitSystem.Metric)
            {
                double meters = distance;
                double centimeters = meters*100;

                // Exactly zero skips FormatNumber, whose Log10(0) would be negative infinity. With
                // the default precision, 0 formats as "0 m".
                if (meters == 0)
                {
                    units = DistanceUnits.Meters;

                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 0 : digitsOfPrecision);

                    text = FormatNumber(meters, digitsAfterDecimal);
                }
                else if (Round(meters) >= 1000)
                {
                    units = DistanceUnits.Kilometers;
                    double kilometers = distance/1000;

                    // The digitsAfterDecimal value is really a significant-figure count passed to
                    // FormatNumber. With 2 figures, 1234 m shows as "1.2 km".
                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 2 : digitsOfPrecision);

                    text = FormatNumber(kilometers, digitsAfterDecimal);
                }
                else if (Round(centimeters) >= 100)
                {
                    units = DistanceUnits.Meters;
                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 2 : digitsOfPrecision);

                    text = FormatNumber(meters, digitsAfterDecimal);
                }
                else
                {
                    units = DistanceUnits.Centimeters;

                    int digitsAfterDecimal;
                    if (digitsOfPrecision == -1)
                    {
                        // The centimeters are rounded to whole units before formatting. With 1
                        // figure below 10, 7.4 cm shows as "7 cm". With 2 figures, 45.3 cm shows
                        // as "45 cm".
                        centimeters = Round(centimeters);
                        if (centimeters >= 10)
                        {
                            digitsAfterDecimal = 2;
                        }
                        else
                        {
                            digitsAfterDecimal = 1;
                        }
                    }
                    else
                    {
                        digitsAfterDecimal = digitsOfPrecision;
                    }

                    text = FormatNumber(centimeters, digitsAfterDecimal);
                }
            }
            else
            {
                // This is feet per meter, the same value as the Feet entry in the factor table.
                double feet = distance*3.2808398950131235;
                double inches = feet*12;

                if (feet == 0)
                {
                    units = DistanceUnits.Feet;

                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 0 : digitsOfPrecision);

                    text = FormatNumber(feet, digitsAfterDecimal);
                }
                else if (Round(feet) >= 5280)
                {
                    units = DistanceUnits.Miles;
                    // Miles are computed straight from meters using the same factor as the Miles
                    // table entry.
                    double miles = distance*0.000621371192237334;

                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 2 : digitsOfPrecision);

                    text = FormatNumber(miles, digitsAfterDecimal);
                }
                else if (Round(inches) >= 36)
                {
                    units = DistanceUnits.Feet;
                    int digitsAfterDecimal = (digitsOfPrecision == -1 ? 2 : digitsOfPrecision);

                    text = FormatNumber(feet, digitsAfterDecimal);
                }
                else
                {
                    units = DistanceUnits.Inches;

                    int digitsAfterDecimal;
                    if (digitsOfPrecision == -1)
                    {
                        // The inches are rounded to 0 decimals in the first two branches and to 1
                        // decimal below 2 in. For example, 1.26 in becomes 1.3 and shows as "1.3
                        // in".
                        if (Math.Round(inches) >= 10)
                        {
                            inches = Round(inches);
                            digitsAfterDecimal = 2;
                        }
                        else if (Round(inches, 1) >= 2)
                        {
                            inches = Round(inches, 0);
                            digitsAfterDecimal = 1;
                        }
                        else
                        {
                            inches = Round(inches, 1);
                            digitsAfterDecimal = 2;
                        }
                    }
                    else
                    {
                        digitsAfterDecimal = digitsOfPrecision;
                    }

                    text = FormatNumber(inches, digitsAfterDecimal);
                }
            }

            if (isNegative)
            {
                // The sign is added after rounding, so a tiny negative value can show as "-0".
                text = "-" + text;
            }

            if (showUnits)
            {
                // Each symbol comes from the same table that Parse matches against, so formatted
                // output can be parsed back.
                string unitsText = DistanceUnitsFormatMap[units];

                if (insertSpaces)
                    text += " ";

                text += unitsText;
            }

            return text;
        }

        /// <summary>
        /// This replicates the old behavior of the DistanceConverter object using the defaults.
        /// </summary>
        public static string Format(double distance, DistanceUnits units)
        {
            return Format(distance, units, -1, true, true);
        }

        /// <summary>
        /// This replicates the old behavior of the DistanceConverter object using the parameters.
        /// </summary>
        /// <param name="units"> This function always uses the passed units, no matter how big or 
        /// small distance.   This function will not select a different distance unit based on 
        /// the magnitude of distance. </param>
        /// <param name="digitsOfPrecision">
        /// The DistanceConverter class defaults to 3 digits of precision, but this function can 
        /// select a smaller number based on the magnitude of the distance.  The calling program can 
        /// also use this parameter (0 to 8) to override the function's choice and return a fixed number 
        /// of digits after the decimal.  If the calling program supplies this parameter, it ignores 
        /// all intermediate distance magnitude comparisons with following SIGNIFICANT branches.
        /// </param>
        public static string Format(double distance, DistanceUnits units, int digitsOfPrecision, bool showUnits, bool insertSpaces)
        {
            // The input is in meters. No unit is chosen by magnitude, and NaN is not special-cased
            // here.
            double distanceInUnits = FromMeters(distance, units);

            // A negative precision means the default "F3". Otherwise it is a fixed number of
            // decimals, for example "F2".
            string digitsOfPrecisionCode = "F" + (digitsOfPrecision < 0 ? "3" : digitsOfPrecision.ToString());
            // This uses the current culture's decimal separator, matching the default culture used
            // by Parse.
            string text = distanceInUnits.ToString(digitsOfPrecisionCode);
            if (showUnits)
            {
                string unitsText = FormatUnits(units);

                if (insertSpaces)
                    text += " " + unitsText;
                else
                    text += unitsText;
            }

            return text;
        }

        public static string FormatUnits(DistanceUnits units)
        {
            return DistanceUnitsFormatMap[units];
        }

        public static string FormatUnitsDescription(DistanceUnits units)
        {
            return DistanceUnitsDescriptionMap[units];
        }


        #region Parsing
        public double Parse(string text)
        {
            // When a system is set, unitless input is read as meters for Metric and as feet
            // otherwise.
            return System == null ? Parse(text, Units) : Parse(text, (System == UnitSystem.Metric) ? DistanceUnits.Meters : DistanceUnits.Feet);
        }

        public static double Parse(string text, DistanceUnits defaultUnits)
        {
            return Parse(text, defaultUnits, CultureInfo.CurrentCulture);
        }

        public static double Parse(string text, DistanceUnits defaultUnits, CultureInfo cultureToUse)
        {
            const double valueDefault = 0;

            // If something goes wrong set the value to NAN and return it
            double value = valueDefault;

            // A null text throws NullReferenceException here. Only a failed match is reported as
            // NaN.
            Match match = GetDistanceValueAndUnitsRegex(cultureToUse).Match(text.Trim());
            if (!match.Success)
                return double.NaN;

            try
            {
                string valueText = match.Groups["value"].Value;
                // The regex requires at least one digit, so this check only guards against an
                // empty group.
                if (!string.IsNullOrEmpty(valueText))
                    value = double.Parse(valueText, cultureToUse);
            }
            catch (FormatException)
            {
                return double.NaN;
            }

            string unitsText = match.Groups["units"].Value;

            if (!string.IsNullOrEmpty(unitsText))
            {
                // See if we have a unit string, determine which one
                foreach (DistanceUnits units in DistanceUnitsFormatMap.Keys)
                {
                    if (string.Compare(unitsText, DistanceUnitsFormatMap[units], StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return ToMeters(value, units);
                    }
                }

                // Didn't find a valid unit string
                return double.NaN;
            }
            else
            {
                // There were no units to parse, use the default
                return ToMeters(value, defaultUnits);
            }
        }
        #endregion


        #region Rounding
        /// <summary>
        /// Despite the parameter name, significantFigures counts the digits to keep. For example,
        /// 1234.5 with 3 gives 4 integer digits, 0 decimals, and the result "1235". Values below 1
        /// still count 1 integer digit.
        /// </summary>
        private static string FormatNumber(double value, int significantFigures)
        {
            // Log10 of a value under 1 is negative, so the Max clamps the integer-digit count to
            // 1.
            int integerDigits = 1 + Math.Max(0, (int) Math.Floor(Math.Log10(value)));
            int digitsAfterDecimal = Math.Max(0, significantFigures - integerDigits);

            // Round the number properly taking into account the new number of digits after the decimal place
            double newValue = Round(value, digitsAfterDecimal);

            // Check the integer digits against the new number to see if it rounded up (or down) to another place
            int newIntegerDigits = 1 + Math.Max(0, (int) Math.Floor(Math.Log10(newValue)));

            // Adjust the number of digits after the decimal so it doesn't get too many
            // when rounding added an integer digit.
            if (newIntegerDigits > integerDigits)
                digitsAfterDecimal--;

            if (digitsAfterDecimal < 0)
                digitsAfterDecimal = 0;

            string format = "F" + digitsAfterDecimal;
            return newValue.ToString(format);
        }

        private static double Round(double value)
        {
            return Round(value, 0);
        }

        private static double Round(double value, int decimals)
        {
            // Math.Round uses banker's rounding, so 2.5 rounds to 2. Every threshold check in
            // Format depends on this.
            return Math.Round(value, decimals);
        }
        #endregion


        #region Static Constructor
        /// <summary>
        /// Only the factor table is built eagerly. The other maps and the regex are built on first
        /// use.
        /// </summary>
        static DistanceConverter()
        {
            Dictionary<DistanceUnits, double> map = new Dictionary<DistanceUnits, double>();

            map.Add(DistanceUnits.Centimeters, 100);
            map.Add(DistanceUnits.Chains, 0.04970969537898672);
            map.Add(DistanceUnits.Feet, 3.2808398950131235);
            map.Add(DistanceUnits.Inches, 39.37007874015748);
            map.Add(DistanceUnits.Kilometers, 0.001);
            map.Add(DistanceUnits.Links, 4.9709695378986725);
            map.Add(DistanceUnits.Meters, 1);
            map.Add(DistanceUnits.Miles, 0.000621371192237334);
            map.Add(DistanceUnits.Millimeters, 1000);
            // The unit conversions are stored as units per meter, not meters per unit.
            map.Add(DistanceUnits.NamibianMeters, 0.999986403685);
            map.Add(DistanceUnits.NauticalMiles, 0.0005399568034557236);
            map.Add(DistanceUnits.USSurveyFeet, 3.28083333333);
            map.Add(DistanceUnits.Yards, 1.0936132983377078);

            _distanceUnitsPerMeterMap = map;
            _distanceUnitsFormatMap = null;
            _distanceUnitsDescriptionMap = null;
            _distanceRegex = null;
            _regexCulture = null;
        }

        private static Regex GetDistanceValueAndUnitsRegex(CultureInfo culture)
        {
            // If the user changes the culture while the app is running the regex must be recalculated to make sure
            // the decimal separator being used is accurate.
            if (_distanceRegex == null || !_regexCulture.Equals(culture))
            {
                _regexCulture = culture;
                NumberFormatInfo nfi = culture.NumberFormat;
                // The number decimal separator is used as the fraction separator in the pattern,
                // matching how the value is later parsed with double.Parse under the same culture.
                string decimalSeparator = nfi.NumberDecimalSeparator;

                // Note that the number doesn't require the units for the result.
                const string digits = @"\d";
                const string signRule = @"[\+\-]?";                                                         // Examples: 10    -10    +10
                string fraction = @"(?<value>" + signRule + digits + "+(" + Regex.Escape(decimalSeparator) + digits + "*)?)";      // Examples: 10.50    +123.

                // The units group is any run of non-whitespace at the end, so "10m" and "10 m"
                // both match. The unit text is checked against the symbol table afterwards.
                string pattern = "^" + fraction + @"\s*" + "(?<units>" + @"\S*)$";
                _distanceRegex = new Regex(pattern);
            }

            return _distanceRegex;
        }
        #endregion
    }
}
