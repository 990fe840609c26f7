using System.Globalization;
using System.Linq;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// This class contains constants (readonly properties actually) for
    /// units, symbols, and punctuation that are used in the GNSS Now package.
    /// Most of these come from the English resource file for this package, i.e. 
    /// Brimeto.MGISSDK.Properties.Resources.Designer.cs.
    /// </summary>
    public class Punctuation
    {
        /// <summary>
        /// Gets the string used to represent an unknown symbol.
        /// </summary>
        /// <value>
        /// The string used to represent an unknown symbol.
        /// </value>
        public static string UnknownSymbol
        {
            // Each symbol is read from the resource class on every access, so the result follows
            // whatever culture the resource lookup uses at that moment. Nothing is cached here.
            get { return Properties.Resources.UnknownSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent degrees.
        /// </summary>
        /// <value>
        /// The string used to represent degrees.
        /// </value>
        public static string DegreesSymbol
        {
            // The degree text comes from resources and may differ from Constants.DegreeSymbol,
            // which is a fixed literal. Formatting code that mixes the two can show different
            // characters.
            get { return Properties.Resources.DegreesSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent minutes.
        /// </summary>
        /// <value>
        /// The string used to represent minutes.
        /// </value>
        public static string MinutesSymbol
        {
            get { return Properties.Resources.MinutesSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent seconds.
        /// </summary>
        /// <value>
        /// The string used to represent seconds.
        /// </value>
        public static string SecondsSymbol
        {
            get { return Properties.Resources.SecondsSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent the letter north.
        /// </summary>
        /// <value>
        /// The string used to represent the letter for North.
        /// </value>
        public static string NorthSymbol
        {
            // The four direction properties always go through resources. Callers that may run with
            // an empty culture name should use the matching Get...Symbol method instead.
            get { return Properties.Resources.NorthSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent the letter south.
        /// </summary>
        /// <value>
        /// The string used to represent the letter for South.
        /// </value>
        public static string SouthSymbol
        {
            get { return Properties.Resources.SouthSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent the letter east.
        /// </summary>
        /// <value>
        /// The string used to represent the letter for East.
        /// </value>
        public static string EastSymbol
        {
            get { return Properties.Resources.EastSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent the letter west.
        /// </summary>
        /// <value>
        /// The string used to represent the letter for West.
        /// </value>
        public static string WestSymbol
        {
            get { return Properties.Resources.WestSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent centimeters.
        /// </summary>
        /// <value>
        /// The string used to represent centimeters.
        /// </value>
        public static string CentimetersSymbol
        {
            // Every distance and area symbol below mirrors a member of DistanceUnits or AreaUnits.
            // When a unit is added to those enums, add its symbol here and in the resource file.
            get { return Properties.Resources.CentimetersSymbol; }
        }
        
        /// <summary>
        /// Gets the string used to represent chains.
        /// </summary>
        /// <value>
        /// The string used to represent chains.
        /// </value>
        public static string ChainsSymbol
        {
            get { return Properties.Resources.ChainsSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent feet.
        /// </summary>
        /// <value>
        /// The string used to represent feet.
        /// </value>
        public static string FeetSymbol
        {
            get { return Properties.Resources.FeetSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent inches.
        /// </summary>
        /// <value>
        /// The string used to represent inches.
        /// </value>
        public static string InchesSymbol
        {
            get { return Properties.Resources.InchesSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent kilometers.
        /// </summary>
        /// <value>
        /// The string used to represent kilometers.
        /// </value>
        public static string KilometersSymbol
        {
            get { return Properties.Resources.KilometersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent links.
        /// </summary>
        /// <value>
        /// The string used to represent links.
        /// </value>
        public static string LinksSymbol
        {
            get { return Properties.Resources.LinksSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent meters.
        /// </summary>
        /// <value>
        /// The string used to represent meters.
        /// </value>
        public static string MetersSymbol
        {
            get { return Properties.Resources.MetersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent miles.
        /// </summary>
        /// <value>
        /// The string used to represent miles.
        /// </value>
        public static string MilesSymbol
        {
            get { return Properties.Resources.MilesSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent millimeters.
        /// </summary>
        /// <value>
        /// The string used to represent millimeters.
        /// </value>
        public static string MillimetersSymbol
        {
            get { return Properties.Resources.MillimetersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent Namibian meters.
        /// </summary>
        /// <value>
        /// The string used to represent Namibian meters.
        /// </value>
        public static string NamibianMetersSymbol
        {
            // The resource name is used as it stands. No conversion is attached here; the factor
            // lives in Constants.NamibianMetersPerMeter.
            get { return Properties.Resources.NamibianMetersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent nautical miles.
        /// </summary>
        /// <value>
        /// The string used to represent nautical miles.
        /// </value>
        public static string NauticalMilesSymbol
        {
            get { return Properties.Resources.NauticalMilesSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent US Survey feet.
        /// </summary>
        /// <value>
        /// The string used to represent US Survey feet.
        /// </value>
        public static string USSurveyFeetSymbol
        {
            get { return Properties.Resources.USSurveyFeetSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent yards.
        /// </summary>
        /// <value>
        /// The string used to represent yards.
        /// </value>
        public static string YardsSymbol
        {
            get { return Properties.Resources.YardsSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent square meters.
        /// </summary>
        /// <value>
        /// The string used to represent square meters.
        /// </value>
        public static string SquareMetersSymbol
        {
            // Only four area symbols exist, one for each AreaUnits member. Hectares and square
            // miles have factors in Constants but no symbol here.
            get { return Properties.Resources.SquareMetersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent square feet.
        /// </summary>
        /// <value>
        /// The string used to represent square feet.
        /// </value>
        public static string SquareFeetSymbol
        {
            get { return Properties.Resources.SquareFeetSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent square kilometers.
        /// </summary>
        /// <value>
        /// The string used to represent square kilometers.
        /// </value>
        public static string SquareKilometersSymbol
        {
            get { return Properties.Resources.SquareKilometersSymbol; }
        }

        /// <summary>
        /// Gets the string used to represent acres.
        /// </summary>
        /// <value>
        /// The string used to represent acres.
        /// </value>
        public static string AcresSymbol
        {
            get { return Properties.Resources.AcresSymbol; }
        }

        /// <summary>
        /// In case the culture of Xamarin wasn't set up properly, even in Direction Size, this will return just a simple letter instead of the resource string
        /// </summary>
        /// <param name="cultureToUse">The culture to use.</param>
        /// <returns>West Symbol</returns>
        public static string GetWestSymbol(CultureInfo cultureToUse)
        {
            // An empty culture name is the invariant culture. In that case the resource lookup is
            // skipped and a fixed ASCII letter is returned. A null culture throws
            // NullReferenceException here, because Name is read without a check.
            if (cultureToUse.Name == "")
                return "W";
            else
                return WestSymbol;
        }
        /// <summary>
        /// In case the culture of Xamarin wasn't set up properly, even in Direction Size, this will return just a simple letter instead of the resource string
        /// </summary>
        /// <param name="cultureToUse">The culture to use.</param>
        /// <returns>East Symbol</returns>
        public static string GetEastSymbol(CultureInfo cultureToUse)
        {
            // The fallback letter is the same for every language. A localized resource string is
            // returned only when a named culture is set.
            if (cultureToUse.Name == "")
                return "E";
            else
                return EastSymbol;
        }
        /// <summary>
        /// In case the culture of Xamarin wasn't set up properly, even in Direction Size, this will return just a simple letter instead of the resource string
        /// </summary>
        /// <param name="cultureToUse">The culture to use.</param>
        /// <returns>North Symbol</returns>
        public static string GetNorthSymbol(CultureInfo cultureToUse)
        {
            // This follows the same rule as the west and east variants. If you change the fallback
            // in one, change all four so that formatted coordinates stay consistent.
            if (cultureToUse.Name == "")
                return "N";
            else
                return NorthSymbol;
        }
        /// <summary>
        /// In case the culture of Xamarin wasn't set up properly, even in Direction Size, this will return just a simple letter instead of the resource string
        /// </summary>
        /// <param name="cultureToUse">The culture to use.</param>
        /// <returns>South Symbol</returns>
        public static string GetSouthSymbol(CultureInfo cultureToUse)
        {
            // The south letter falls back like the other three. Any name other than the empty
            // string, even a neutral culture such as "en", uses the resource.
            if (cultureToUse.Name == "")
                return "S";
            else
                return SouthSymbol;
        }
    }
}
