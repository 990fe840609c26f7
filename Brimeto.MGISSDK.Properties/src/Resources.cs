/*
 * Serves localized strings from the embedded resource set named
 * "Brimeto.MGISSDK.Properties.Resources" through static members of Resources. Every string
 * property and every ...Format method calls the shared ResourceManager property and passes it the
 * static _resourceCulture field, which the Culture property reads and writes. ResourceManager
 * builds one manager lazily under a lock on the object from InternalSyncObject, and the ...Format
 * methods then fill the fetched template with string.Format. The nested ResourceNames class holds
 * the same key strings as constants for code that looks resources up by name. All state is static,
 * so one Culture setting applies to lookups from every thread.
 */
namespace Brimeto.MGISSDK.Properties
{
    /// <summary>
    /// Class to provide access to <see cref="Resources" /> for the specified<see cref="System.Globalization.CultureInfo" />.  You can change the value of the <see cref="P:Culture" /> property to change the language that you want to display the resources for.
    /// </summary>
    /// <remarks>
    /// This class has been automatically generated using the DMKSoftware.CodeGenerator Strongly Typed Resource project item template.
    /// </remarks>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "1.1.0.1")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        /// <summary>
        /// ResourceNames - this nested class provides access to the resource names.
        /// </summary>
        public class ResourceNames
        {
            /// <summary>
            /// Each constant's value is its own name and matches the literal key that the member of
            /// the same name passes to GetString. The getters below repeat the literal instead of
            /// reading these constants, so a key renamed in the resource file has to be changed in
            /// both places. Because these are const, their values are copied into calling
            /// assemblies at compile time, and a changed value reaches those callers only after
            /// they are rebuilt.
            /// </summary>
            public const string Acres = "Acres";
            public const string AcresSymbol = "AcresSymbol";
            public const string AnUnexpectedErrorOccurred = "AnUnexpectedErrorOccurred";
            public const string ApplicationUpdateAvailable = "ApplicationUpdateAvailable";
            public const string ApplyUpdateWithAppClose = "ApplyUpdateWithAppClose";
            public const string ApplyUpdateWithRestart = "ApplyUpdateWithRestart";
            public const string Auto = "Auto";
            /// <summary>
            /// Keys such as this one hold a composite format template. The constant has no Format
            /// suffix, while the member that fills it is AvailabilityExpressionSetToDefaultFormat.
            /// Code that passes this constant straight to ResourceManager.GetString gets the raw
            /// template back, with its placeholders unfilled.
            /// </summary>
            public const string AvailabilityExpressionSetToDefault = "AvailabilityExpressionSetToDefault";
            public const string Bearing = "Bearing";
            public const string BearingAbbrev = "BearingAbbrev";
            public const string BitRate = "BitRate";
            public const string Bluetooth = "Bluetooth";
            public const string Cable = "Cable";
            public const string Carrier = "Carrier";
            public const string Centimeters = "Centimeters";
            public const string CentimetersSymbol = "CentimetersSymbol";
            public const string Chains = "Chains";
            public const string ChainsSymbol = "ChainsSymbol";
            public const string CollectPosition = "CollectPosition";
            public const string ConnectFailedComPortMayBeInUse = "ConnectFailedComPortMayBeInUse";
            public const string Country = "Country";
            public const string Custom = "Custom";
            public const string DatabaseVersionNotSupported = "DatabaseVersionNotSupported";
            public const string DBNullValueIsNotValid = "DBNullValueIsNotValid";
            public const string Degrees = "Degrees";
            public const string DegreesSymbol = "DegreesSymbol";
            public const string Details = "Details";
            public const string Direct = "Direct";
            public const string Disabled = "Disabled";
            public const string Distance = "Distance";
            public const string DistanceAbbrev = "DistanceAbbrev";
            public const string EastAbbrev = "EastAbbrev";
            public const string EastSymbol = "EastSymbol";
            public const string EditFeatureTypeName = "EditFeatureTypeName";
            public const string EGM96Global = "EGM96Global";
            public const string EGNOS = "EGNOS";
            public const string EnabledHeedHealth = "EnabledHeedHealth";
            public const string EnabledOverrideHealth = "EnabledOverrideHealth";
            public const string ErrorDecodingImage = "ErrorDecodingImage";
            public const string ErrorReadingImage = "ErrorReadingImage";
            public const string ErrorReadingVersionInfo = "ErrorReadingVersionInfo";
            public const string EstimatedTimeOfArrival = "EstimatedTimeOfArrival";
            public const string EstimatedTimeOfArrivalAbbrev = "EstimatedTimeOfArrivalAbbrev";
            public const string Even = "Even";
            public const string ExceptionInImageLibrary = "ExceptionInImageLibrary";
            public const string ExpressionForThisAttributeIsSetToDefault = "ExpressionForThisAttributeIsSetToDefault";
            public const string ExpressionsForTheseAttributesAreSetToDefault = "ExpressionsForTheseAttributesAreSetToDefault";
            public const string FailedToApplyUpdates = "FailedToApplyUpdates";
            public const string FailedToCalculateZoomLevelsForImage = "FailedToCalculateZoomLevelsForImage";
            public const string FailedToCreateRenderingEngine = "FailedToCreateRenderingEngine";
            public const string FailedToGetImageProperties = "FailedToGetImageProperties";
            public const string FailedToOpenDatabase = "FailedToOpenDatabase";
            public const string FailedToReadImageHeader = "FailedToReadImageHeader";
            public const string Fee = "Fee";
            public const string Feet = "Feet";
            public const string FeetSymbol = "FeetSymbol";
            public const string Format = "Format";
            public const string Generator = "Generator";
            public const string GoEast = "GoEast";
            public const string GoEastAbbrev = "GoEastAbbrev";
            public const string GoNorth = "GoNorth";
            public const string GoNorthAbbrev = "GoNorthAbbrev";
            public const string Gons = "Gons";
            public const string GonsSymbol = "GonsSymbol";
            public const string GoUpGoDown = "GoUpGoDown";
            public const string GoUpGoDownAbbrev = "GoUpGoDownAbbrev";
            public const string ImageFileHasInvalidWorldCoordinates = "ImageFileHasInvalidWorldCoordinates";
            public const string ImageFileHasNoWorldCoordinates = "ImageFileHasNoWorldCoordinates";
            public const string ImageUnsupportedCompressionMethod = "ImageUnsupportedCompressionMethod";
            public const string ImageUnsupportedFormat = "ImageUnsupportedFormat";
            public const string Inches = "Inches";
            public const string InchesSymbol = "InchesSymbol";
            public const string InsufficentMemoryToDisplayImage = "InsufficentMemoryToDisplayImage";
            public const string Internal = "Internal";
            public const string Internet = "Internet";
            public const string InvalidArgumentPassedToImageReader = "InvalidArgumentPassedToImageReader";
            public const string Kilometers = "Kilometers";
            public const string KilometersPerHourAbbrev = "KilometersPerHourAbbrev";
            public const string KilometersSymbol = "KilometersSymbol";
            public const string LatitudeLongitude = "LatitudeLongitude";
            public const string LayerHasInvalidExtents = "LayerHasInvalidExtents";
            public const string Limit15Sec = "Limit15Sec";
            public const string Limit1Min = "Limit1Min";
            public const string Limit20Sec = "Limit20Sec";
            public const string Limit25Sec = "Limit25Sec";
            public const string Limit2Min = "Limit2Min";
            public const string Limit4Min = "Limit4Min";
            public const string Line = "Line";
            public const string Links = "Links";
            public const string LinksSymbol = "LinksSymbol";
            public const string Manual = "Manual";
            public const string Meters = "Meters";
            public const string MetersSymbol = "MetersSymbol";
            public const string MicroSDCard = "MicroSDCard";
            public const string Miles = "Miles";
            public const string MilesSymbol = "MilesSymbol";
            public const string Millimeters = "Millimeters";
            public const string MillimetersSymbol = "MillimetersSymbol";
            public const string MinutesSymbol = "MinutesSymbol";
            public const string Miscellaneous = "Miscellaneous";
            public const string MSAS = "MSAS";
            public const string MultiPoint = "MultiPoint";
            /// <summary>
            /// Direct lookups with this key return the template that MustHaveAValueOfTypeFormat
            /// fills with three arguments. A caller formatting it by hand must supply every index
            /// the template references, or string.Format throws FormatException.
            /// </summary>
            public const string MustHaveAValueOfType = "MustHaveAValueOfType";
            public const string Name = "Name";
            public const string NamibianMeters = "NamibianMeters";
            public const string NamibianMetersSymbol = "NamibianMetersSymbol";
            public const string NauticalMiles = "NauticalMiles";
            public const string NauticalMilesSymbol = "NauticalMilesSymbol";
            public const string Network = "Network";
            public const string NewFeatureTypeName = "NewFeatureTypeName";
            public const string NewSettingsCouldNotBeLoaded = "NewSettingsCouldNotBeLoaded";
            public const string NewUpdateCaption = "NewUpdateCaption";
            public const string NMEAReplayFileNotFound = "NMEAReplayFileNotFound";
            public const string None = "None";
            public const string NorthAbbrev = "NorthAbbrev";
            public const string NorthSymbol = "NorthSymbol";
            public const string NotEnoughMemoryToDisplayBackgroundLayer = "NotEnoughMemoryToDisplayBackgroundLayer";
            public const string NotEnoughMemoryToDisplayRasterLayer = "NotEnoughMemoryToDisplayRasterLayer";
            public const string NotEnoughMemoryToLoadRasterLayer = "NotEnoughMemoryToLoadRasterLayer";
            public const string NTRIP = "NTRIP";
            /// <summary>
            /// The constant named Null holds the key string "Null", not a null reference. Passing
            /// it to GetString looks up an ordinary resource.
            /// </summary>
            public const string Null = "Null";
            public const string Odd = "Odd";
            public const string OmniSTAR = "OmniSTAR";
            public const string Point = "Point";
            public const string Polygon = "Polygon";
            public const string Radians = "Radians";
            public const string RadiansSymbol = "RadiansSymbol";
            public const string RecordPositionOfInspection = "RecordPositionOfInspection";
            public const string RTXInternet = "RTXInternet";
            public const string RTXSatellite = "RTXSatellite";
            public const string SBAS = "SBAS";
            public const string SDCard = "SDCard";
            public const string SecondsSymbol = "SecondsSymbol";
            public const string SecondsUnit = "SecondsUnit";
            public const string SerialPort = "SerialPort";
            public const string Server = "Server";
            public const string SettingsUpdateAvailable = "SettingsUpdateAvailable";
            public const string SingleBase = "SingleBase";
            public const string Solution = "Solution";
            public const string SouthAbbrev = "SouthAbbrev";
            public const string SouthSymbol = "SouthSymbol";
            public const string SquareFeet = "SquareFeet";
            public const string SquareFeetSymbol = "SquareFeetSymbol";
            public const string SquareKilometers = "SquareKilometers";
            public const string SquareKilometersSymbol = "SquareKilometersSymbol";
            public const string SquareMeters = "SquareMeters";
            public const string SquareMetersSymbol = "SquareMetersSymbol";
            public const string StartMoving = "StartMoving";
            public const string StartMovingToSeeCurrentDirection = "StartMovingToSeeCurrentDirection";
            public const string StorageCard = "StorageCard";
            public const string SupervisorUpdate = "SupervisorUpdate";
            public const string SystemString = "SystemString";
            public const string TextLengthTooLong = "TextLengthTooLong";
            public const string TimeToGo = "TimeToGo";
            public const string TimeToGoAbbrev = "TimeToGoAbbrev";
            public const string Turn = "Turn";
            public const string TurnAbbrev = "TurnAbbrev";
            public const string Unknown = "Unknown";
            public const string UnknownIdentifier = "UnknownIdentifier";
            public const string UnknownImageReaderError = "UnknownImageReaderError";
            public const string UnknownSymbol = "UnknownSymbol";
            public const string UpdateReminderCaption = "UpdateReminderCaption";
            public const string UpdatesCannotBeApplied = "UpdatesCannotBeApplied";
            public const string USSurveyFeet = "USSurveyFeet";
            public const string USSurveyFeetSymbol = "USSurveyFeetSymbol";
            public const string ValueIsNotAValidNumber = "ValueIsNotAValidNumber";
            public const string ValueIsNotValidFor = "ValueIsNotValidFor";
            public const string ValueIsOutsideTheValidRange0To1 = "ValueIsOutsideTheValidRange0To1";
            public const string ValueMustBeBetweenMinAndMax = "ValueMustBeBetweenMinAndMax";
            public const string ValueMustBeOneOf = "ValueMustBeOneOf";
            public const string Velocity = "Velocity";
            public const string VelocityAbbrev = "VelocityAbbrev";
            public const string VRS = "VRS";
            public const string WAAS = "WAAS";
            public const string WestAbbrev = "WestAbbrev";
            public const string WestSymbol = "WestSymbol";
            public const string WGS1984 = "WGS1984";
            public const string WorldFileIsMissingOrInvalid = "WorldFileIsMissingOrInvalid";
            public const string Yards = "Yards";
            public const string YardsSymbol = "YardsSymbol";
        }
        
        /// <summary>
        /// This class keeps no copy of the result. Each read calls ResourceManager.GetString with
        /// the current _resourceCulture, so a change to Culture takes effect on the next read. The
        /// lookup walks the culture's parent chain. For example, with Culture set to de-CH it tries
        /// de-CH, then de, then the neutral resources in this assembly, and returns null if the key
        /// exists in none of them. If no resources for the base name can be found at all, GetString
        /// throws MissingManifestResourceException instead of returning null.
        /// </summary>
        public static string Acres
        {
            get
            {
                // GetString throws InvalidOperationException if the resource stored under the key
                // is not a string, such as an image or a byte array. An empty string in the
                // resource file comes back as an empty string, not null.
                return 
                    ResourceManager.GetString("Acres", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The full name and the symbol are separate keys, here Acres and AcresSymbol. Each walks
        /// the fallback chain on its own, so they can resolve from different cultures when a
        /// satellite assembly supplies only one of them.
        /// </summary>
        public static string AcresSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("AcresSymbol", _resourceCulture);
            }
        }
    
        public static string AnUnexpectedErrorOccurred
        {
            get
            {
                return 
                    ResourceManager.GetString("AnUnexpectedErrorOccurred", _resourceCulture);
            }
        }
    
        public static string ApplicationUpdateAvailable
        {
            get
            {
                return 
                    ResourceManager.GetString("ApplicationUpdateAvailable", _resourceCulture);
            }
        }
    
        public static string ApplyUpdateWithAppClose
        {
            get
            {
                return 
                    ResourceManager.GetString("ApplyUpdateWithAppClose", _resourceCulture);
            }
        }
    
        public static string ApplyUpdateWithRestart
        {
            get
            {
                return 
                    ResourceManager.GetString("ApplyUpdateWithRestart", _resourceCulture);
            }
        }
    
        public static string Auto
        {
            get
            {
                return 
                    ResourceManager.GetString("Auto", _resourceCulture);
            }
        }
    
        /// <summary>
        /// Fetches the template under AvailabilityExpressionSetToDefault and fills {0} with arg0.
        /// If the key is missing everywhere, GetString returns null and string.Format throws
        /// ArgumentNullException. A template that references {1} or higher throws FormatException,
        /// because only one argument is passed.
        /// </summary>
        public static string AvailabilityExpressionSetToDefaultFormat(object arg0)
        {
            // The template comes from _resourceCulture, but string.Format formats arg0 with the
            // thread's CurrentCulture. For example, a double 1.5 prints as "1,5" under a de-DE
            // current culture even when Culture is en-US.
            return string.Format(ResourceManager.GetString("AvailabilityExpressionSetToDefault", _resourceCulture), arg0);

        }
    
        public static string Bearing
        {
            get
            {
                return 
                    ResourceManager.GetString("Bearing", _resourceCulture);
            }
        }
    
        public static string BearingAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("BearingAbbrev", _resourceCulture);
            }
        }
    
        public static string BitRate
        {
            get
            {
                return 
                    ResourceManager.GetString("BitRate", _resourceCulture);
            }
        }
    
        public static string Bluetooth
        {
            get
            {
                return 
                    ResourceManager.GetString("Bluetooth", _resourceCulture);
            }
        }
    
        public static string Cable
        {
            get
            {
                return 
                    ResourceManager.GetString("Cable", _resourceCulture);
            }
        }
    
        public static string Carrier
        {
            get
            {
                return 
                    ResourceManager.GetString("Carrier", _resourceCulture);
            }
        }
    
        public static string Centimeters
        {
            get
            {
                return 
                    ResourceManager.GetString("Centimeters", _resourceCulture);
            }
        }
    
        public static string CentimetersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("CentimetersSymbol", _resourceCulture);
            }
        }
    
        public static string Chains
        {
            get
            {
                return 
                    ResourceManager.GetString("Chains", _resourceCulture);
            }
        }
    
        public static string ChainsSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("ChainsSymbol", _resourceCulture);
            }
        }
    
        public static string CollectPosition
        {
            get
            {
                return 
                    ResourceManager.GetString("CollectPosition", _resourceCulture);
            }
        }
    
        public static string ConnectFailedComPortMayBeInUse
        {
            get
            {
                return 
                    ResourceManager.GetString("ConnectFailedComPortMayBeInUse", _resourceCulture);
            }
        }
    
        public static string Country
        {
            get
            {
                return 
                    ResourceManager.GetString("Country", _resourceCulture);
            }
        }
    
        public static string Custom
        {
            get
            {
                return 
                    ResourceManager.GetString("Custom", _resourceCulture);
            }
        }
    
        public static string DatabaseVersionNotSupported
        {
            get
            {
                return 
                    ResourceManager.GetString("DatabaseVersionNotSupported", _resourceCulture);
            }
        }
    
        public static string DBNullValueIsNotValid
        {
            get
            {
                return 
                    ResourceManager.GetString("DBNullValueIsNotValid", _resourceCulture);
            }
        }
    
        public static string Degrees
        {
            get
            {
                return 
                    ResourceManager.GetString("Degrees", _resourceCulture);
            }
        }
    
        public static string DegreesSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("DegreesSymbol", _resourceCulture);
            }
        }
    
        public static string Details
        {
            get
            {
                return 
                    ResourceManager.GetString("Details", _resourceCulture);
            }
        }
    
        public static string Direct
        {
            get
            {
                return 
                    ResourceManager.GetString("Direct", _resourceCulture);
            }
        }
    
        public static string Disabled
        {
            get
            {
                return 
                    ResourceManager.GetString("Disabled", _resourceCulture);
            }
        }
    
        public static string Distance
        {
            get
            {
                return 
                    ResourceManager.GetString("Distance", _resourceCulture);
            }
        }
    
        public static string DistanceAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("DistanceAbbrev", _resourceCulture);
            }
        }
    
        public static string EastAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("EastAbbrev", _resourceCulture);
            }
        }
    
        public static string EastSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("EastSymbol", _resourceCulture);
            }
        }
    
        /// <summary>
        /// A null arg0 is allowed. string.Format renders a null argument as an empty string, so the
        /// placeholder disappears from the result instead of causing an error.
        /// </summary>
        public static string EditFeatureTypeNameFormat(object arg0)
        {
            return string.Format(ResourceManager.GetString("EditFeatureTypeName", _resourceCulture), arg0);

        }
    
        public static string EGM96Global
        {
            get
            {
                return 
                    ResourceManager.GetString("EGM96Global", _resourceCulture);
            }
        }
    
        public static string EGNOS
        {
            get
            {
                return 
                    ResourceManager.GetString("EGNOS", _resourceCulture);
            }
        }
    
        public static string EnabledHeedHealth
        {
            get
            {
                return 
                    ResourceManager.GetString("EnabledHeedHealth", _resourceCulture);
            }
        }
    
        public static string EnabledOverrideHealth
        {
            get
            {
                return 
                    ResourceManager.GetString("EnabledOverrideHealth", _resourceCulture);
            }
        }
    
        public static string ErrorDecodingImage
        {
            get
            {
                return 
                    ResourceManager.GetString("ErrorDecodingImage", _resourceCulture);
            }
        }
    
        public static string ErrorReadingImage
        {
            get
            {
                return 
                    ResourceManager.GetString("ErrorReadingImage", _resourceCulture);
            }
        }
    
        /// <summary>
        /// arg0 fills {0} and arg1 fills {1}, by index. A template that uses only {0} ignores arg1
        /// without error, while a template that asks for {2} throws FormatException.
        /// </summary>
        public static string ErrorReadingVersionInfoFormat(object arg0, object arg1)
        {
            return string.Format(ResourceManager.GetString("ErrorReadingVersionInfo", _resourceCulture), arg0, arg1);

        }
    
        public static string EstimatedTimeOfArrival
        {
            get
            {
                return 
                    ResourceManager.GetString("EstimatedTimeOfArrival", _resourceCulture);
            }
        }
    
        public static string EstimatedTimeOfArrivalAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("EstimatedTimeOfArrivalAbbrev", _resourceCulture);
            }
        }
    
        public static string Even
        {
            get
            {
                return 
                    ResourceManager.GetString("Even", _resourceCulture);
            }
        }
    
        public static string ExceptionInImageLibrary
        {
            get
            {
                return 
                    ResourceManager.GetString("ExceptionInImageLibrary", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The singular and plural wording are two separate keys, this one and
        /// ExpressionsForTheseAttributesAreSetToDefault, rather than one template with a count. The
        /// caller decides which to read, and nothing here chooses by number.
        /// </summary>
        public static string ExpressionForThisAttributeIsSetToDefault
        {
            get
            {
                return 
                    ResourceManager.GetString("ExpressionForThisAttributeIsSetToDefault", _resourceCulture);
            }
        }
    
        public static string ExpressionsForTheseAttributesAreSetToDefault
        {
            get
            {
                return 
                    ResourceManager.GetString("ExpressionsForTheseAttributesAreSetToDefault", _resourceCulture);
            }
        }
    
        public static string FailedToApplyUpdates
        {
            get
            {
                return 
                    ResourceManager.GetString("FailedToApplyUpdates", _resourceCulture);
            }
        }
    
        public static string FailedToCalculateZoomLevelsForImage
        {
            get
            {
                return 
                    ResourceManager.GetString("FailedToCalculateZoomLevelsForImage", _resourceCulture);
            }
        }
    
        public static string FailedToCreateRenderingEngine
        {
            get
            {
                return 
                    ResourceManager.GetString("FailedToCreateRenderingEngine", _resourceCulture);
            }
        }
    
        public static string FailedToGetImageProperties
        {
            get
            {
                return 
                    ResourceManager.GetString("FailedToGetImageProperties", _resourceCulture);
            }
        }
    
        /// <summary>
        /// Arguments are typed object, so value types such as an int are boxed before formatting.
        /// Any format specifier, such as {1:X}, has to come from the template itself, since this
        /// method adds none.
        /// </summary>
        public static string FailedToOpenDatabaseFormat(object arg0, object arg1)
        {
            return string.Format(ResourceManager.GetString("FailedToOpenDatabase", _resourceCulture), arg0, arg1);

        }
    
        public static string FailedToReadImageHeader
        {
            get
            {
                return 
                    ResourceManager.GetString("FailedToReadImageHeader", _resourceCulture);
            }
        }
    
        public static string Fee
        {
            get
            {
                return 
                    ResourceManager.GetString("Fee", _resourceCulture);
            }
        }
    
        public static string Feet
        {
            get
            {
                return 
                    ResourceManager.GetString("Feet", _resourceCulture);
            }
        }
    
        public static string FeetSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("FeetSymbol", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The property named Format returns the resource under the key "Format". It takes no
        /// arguments and is unrelated to string.Format and to the ...Format methods of this class.
        /// </summary>
        public static string Format
        {
            get
            {
                return 
                    ResourceManager.GetString("Format", _resourceCulture);
            }
        }
    
        public static string Generator
        {
            get
            {
                return 
                    ResourceManager.GetString("Generator", _resourceCulture);
            }
        }
    
        public static string GoEast
        {
            get
            {
                return 
                    ResourceManager.GetString("GoEast", _resourceCulture);
            }
        }
    
        public static string GoEastAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("GoEastAbbrev", _resourceCulture);
            }
        }
    
        public static string GoNorth
        {
            get
            {
                return 
                    ResourceManager.GetString("GoNorth", _resourceCulture);
            }
        }
    
        public static string GoNorthAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("GoNorthAbbrev", _resourceCulture);
            }
        }
    
        public static string Gons
        {
            get
            {
                return 
                    ResourceManager.GetString("Gons", _resourceCulture);
            }
        }
    
        public static string GonsSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("GonsSymbol", _resourceCulture);
            }
        }
    
        public static string GoUpGoDown
        {
            get
            {
                return 
                    ResourceManager.GetString("GoUpGoDown", _resourceCulture);
            }
        }
    
        public static string GoUpGoDownAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("GoUpGoDownAbbrev", _resourceCulture);
            }
        }
    
        public static string ImageFileHasInvalidWorldCoordinates
        {
            get
            {
                return 
                    ResourceManager.GetString("ImageFileHasInvalidWorldCoordinates", _resourceCulture);
            }
        }
    
        public static string ImageFileHasNoWorldCoordinates
        {
            get
            {
                return 
                    ResourceManager.GetString("ImageFileHasNoWorldCoordinates", _resourceCulture);
            }
        }
    
        public static string ImageUnsupportedCompressionMethod
        {
            get
            {
                return 
                    ResourceManager.GetString("ImageUnsupportedCompressionMethod", _resourceCulture);
            }
        }
    
        public static string ImageUnsupportedFormat
        {
            get
            {
                return 
                    ResourceManager.GetString("ImageUnsupportedFormat", _resourceCulture);
            }
        }
    
        public static string Inches
        {
            get
            {
                return 
                    ResourceManager.GetString("Inches", _resourceCulture);
            }
        }
    
        public static string InchesSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("InchesSymbol", _resourceCulture);
            }
        }
    
        public static string InsufficentMemoryToDisplayImage
        {
            get
            {
                return 
                    ResourceManager.GetString("InsufficentMemoryToDisplayImage", _resourceCulture);
            }
        }
    
        public static string Internal
        {
            get
            {
                return 
                    ResourceManager.GetString("Internal", _resourceCulture);
            }
        }
    
        public static string Internet
        {
            get
            {
                return 
                    ResourceManager.GetString("Internet", _resourceCulture);
            }
        }
    
        public static string InvalidArgumentPassedToImageReader
        {
            get
            {
                return 
                    ResourceManager.GetString("InvalidArgumentPassedToImageReader", _resourceCulture);
            }
        }
    
        public static string Kilometers
        {
            get
            {
                return 
                    ResourceManager.GetString("Kilometers", _resourceCulture);
            }
        }
    
        public static string KilometersPerHourAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("KilometersPerHourAbbrev", _resourceCulture);
            }
        }
    
        public static string KilometersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("KilometersSymbol", _resourceCulture);
            }
        }
    
        public static string LatitudeLongitude
        {
            get
            {
                return 
                    ResourceManager.GetString("LatitudeLongitude", _resourceCulture);
            }
        }
    
        public static string LayerHasInvalidExtents
        {
            get
            {
                return 
                    ResourceManager.GetString("LayerHasInvalidExtents", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The number in the name is only part of the key. No numeric limit is stored or computed
        /// here, and the returned text is whatever the resource holds for that key.
        /// </summary>
        public static string Limit15Sec
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit15Sec", _resourceCulture);
            }
        }
    
        public static string Limit1Min
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit1Min", _resourceCulture);
            }
        }
    
        public static string Limit20Sec
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit20Sec", _resourceCulture);
            }
        }
    
        public static string Limit25Sec
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit25Sec", _resourceCulture);
            }
        }
    
        public static string Limit2Min
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit2Min", _resourceCulture);
            }
        }
    
        public static string Limit4Min
        {
            get
            {
                return 
                    ResourceManager.GetString("Limit4Min", _resourceCulture);
            }
        }
    
        public static string Line
        {
            get
            {
                return 
                    ResourceManager.GetString("Line", _resourceCulture);
            }
        }
    
        public static string Links
        {
            get
            {
                return 
                    ResourceManager.GetString("Links", _resourceCulture);
            }
        }
    
        public static string LinksSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("LinksSymbol", _resourceCulture);
            }
        }
    
        public static string Manual
        {
            get
            {
                return 
                    ResourceManager.GetString("Manual", _resourceCulture);
            }
        }
    
        public static string Meters
        {
            get
            {
                return 
                    ResourceManager.GetString("Meters", _resourceCulture);
            }
        }
    
        public static string MetersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("MetersSymbol", _resourceCulture);
            }
        }
    
        public static string MicroSDCard
        {
            get
            {
                return 
                    ResourceManager.GetString("MicroSDCard", _resourceCulture);
            }
        }
    
        public static string Miles
        {
            get
            {
                return 
                    ResourceManager.GetString("Miles", _resourceCulture);
            }
        }
    
        public static string MilesSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("MilesSymbol", _resourceCulture);
            }
        }
    
        public static string Millimeters
        {
            get
            {
                return 
                    ResourceManager.GetString("Millimeters", _resourceCulture);
            }
        }
    
        public static string MillimetersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("MillimetersSymbol", _resourceCulture);
            }
        }
    
        public static string MinutesSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("MinutesSymbol", _resourceCulture);
            }
        }
    
        public static string Miscellaneous
        {
            get
            {
                return 
                    ResourceManager.GetString("Miscellaneous", _resourceCulture);
            }
        }
    
        public static string MSAS
        {
            get
            {
                return 
                    ResourceManager.GetString("MSAS", _resourceCulture);
            }
        }
    
        public static string MultiPoint
        {
            get
            {
                return 
                    ResourceManager.GetString("MultiPoint", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The three arguments map to {0}, {1} and {2} by index. A translation may put the
        /// placeholders in any order in its sentence without any change here, because string.Format
        /// matches by index, not by position in the text.
        /// </summary>
        public static string MustHaveAValueOfTypeFormat(object arg0, object arg1, object arg2)
        {
            return string.Format(ResourceManager.GetString("MustHaveAValueOfType", _resourceCulture), arg0, arg1, arg2);

        }
    
        public static string Name
        {
            get
            {
                return 
                    ResourceManager.GetString("Name", _resourceCulture);
            }
        }
    
        public static string NamibianMeters
        {
            get
            {
                return 
                    ResourceManager.GetString("NamibianMeters", _resourceCulture);
            }
        }
    
        public static string NamibianMetersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("NamibianMetersSymbol", _resourceCulture);
            }
        }
    
        public static string NauticalMiles
        {
            get
            {
                return 
                    ResourceManager.GetString("NauticalMiles", _resourceCulture);
            }
        }
    
        public static string NauticalMilesSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("NauticalMilesSymbol", _resourceCulture);
            }
        }
    
        public static string Network
        {
            get
            {
                return 
                    ResourceManager.GetString("Network", _resourceCulture);
            }
        }
    
        /// <summary>
        /// This method uses the key NewFeatureTypeName, distinct from EditFeatureTypeName, although
        /// both methods take one argument. The key literal is the only thing tying each method to
        /// its text, and a swapped literal would still compile and run.
        /// </summary>
        public static string NewFeatureTypeNameFormat(object arg0)
        {
            return string.Format(ResourceManager.GetString("NewFeatureTypeName", _resourceCulture), arg0);

        }
    
        public static string NewSettingsCouldNotBeLoaded
        {
            get
            {
                return 
                    ResourceManager.GetString("NewSettingsCouldNotBeLoaded", _resourceCulture);
            }
        }
    
        public static string NewUpdateCaption
        {
            get
            {
                return 
                    ResourceManager.GetString("NewUpdateCaption", _resourceCulture);
            }
        }
    
        /// <summary>
        /// Only the template is parsed for placeholders. Braces inside arg0, for example in a file
        /// path, are inserted literally and do not trigger FormatException.
        /// </summary>
        public static string NMEAReplayFileNotFoundFormat(object arg0)
        {
            return string.Format(ResourceManager.GetString("NMEAReplayFileNotFound", _resourceCulture), arg0);

        }
    
        public static string None
        {
            get
            {
                return 
                    ResourceManager.GetString("None", _resourceCulture);
            }
        }
    
        /// <summary>
        /// The Abbrev and Symbol variants of a direction are separate keys. Neither is derived from
        /// the other, so the member a caller reads decides which text is shown.
        /// </summary>
        public static string NorthAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("NorthAbbrev", _resourceCulture);
            }
        }
    
        public static string NorthSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("NorthSymbol", _resourceCulture);
            }
        }
    
        public static string NotEnoughMemoryToDisplayBackgroundLayer
        {
            get
            {
                return 
                    ResourceManager.GetString("NotEnoughMemoryToDisplayBackgroundLayer", _resourceCulture);
            }
        }
    
        public static string NotEnoughMemoryToDisplayRasterLayer
        {
            get
            {
                return 
                    ResourceManager.GetString("NotEnoughMemoryToDisplayRasterLayer", _resourceCulture);
            }
        }
    
        public static string NotEnoughMemoryToLoadRasterLayer
        {
            get
            {
                return 
                    ResourceManager.GetString("NotEnoughMemoryToLoadRasterLayer", _resourceCulture);
            }
        }
    
        public static string NTRIP
        {
            get
            {
                return 
                    ResourceManager.GetString("NTRIP", _resourceCulture);
            }
        }
    
        /// <summary>
        /// A null return from this property means the key "Null" was not found in any culture on
        /// the fallback chain. It does not describe the resource's own text.
        /// </summary>
        public static string Null
        {
            get
            {
                return 
                    ResourceManager.GetString("Null", _resourceCulture);
            }
        }
    
        public static string Odd
        {
            get
            {
                return 
                    ResourceManager.GetString("Odd", _resourceCulture);
            }
        }
    
        public static string OmniSTAR
        {
            get
            {
                return 
                    ResourceManager.GetString("OmniSTAR", _resourceCulture);
            }
        }
    
        public static string Point
        {
            get
            {
                return 
                    ResourceManager.GetString("Point", _resourceCulture);
            }
        }
    
        public static string Polygon
        {
            get
            {
                return 
                    ResourceManager.GetString("Polygon", _resourceCulture);
            }
        }
    
        public static string Radians
        {
            get
            {
                return 
                    ResourceManager.GetString("Radians", _resourceCulture);
            }
        }
    
        public static string RadiansSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("RadiansSymbol", _resourceCulture);
            }
        }
    
        public static string RecordPositionOfInspection
        {
            get
            {
                return 
                    ResourceManager.GetString("RecordPositionOfInspection", _resourceCulture);
            }
        }
    
        public static string RTXInternet
        {
            get
            {
                return 
                    ResourceManager.GetString("RTXInternet", _resourceCulture);
            }
        }
    
        public static string RTXSatellite
        {
            get
            {
                return 
                    ResourceManager.GetString("RTXSatellite", _resourceCulture);
            }
        }
    
        public static string SBAS
        {
            get
            {
                return 
                    ResourceManager.GetString("SBAS", _resourceCulture);
            }
        }
    
        public static string SDCard
        {
            get
            {
                return 
                    ResourceManager.GetString("SDCard", _resourceCulture);
            }
        }
    
        public static string SecondsSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("SecondsSymbol", _resourceCulture);
            }
        }
    
        public static string SecondsUnit
        {
            get
            {
                return 
                    ResourceManager.GetString("SecondsUnit", _resourceCulture);
            }
        }
    
        public static string SerialPort
        {
            get
            {
                return 
                    ResourceManager.GetString("SerialPort", _resourceCulture);
            }
        }
    
        public static string Server
        {
            get
            {
                return 
                    ResourceManager.GetString("Server", _resourceCulture);
            }
        }
    
        public static string SettingsUpdateAvailable
        {
            get
            {
                return 
                    ResourceManager.GetString("SettingsUpdateAvailable", _resourceCulture);
            }
        }
    
        public static string SingleBase
        {
            get
            {
                return 
                    ResourceManager.GetString("SingleBase", _resourceCulture);
            }
        }
    
        public static string Solution
        {
            get
            {
                return 
                    ResourceManager.GetString("Solution", _resourceCulture);
            }
        }
    
        public static string SouthAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("SouthAbbrev", _resourceCulture);
            }
        }
    
        public static string SouthSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("SouthSymbol", _resourceCulture);
            }
        }
    
        public static string SquareFeet
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareFeet", _resourceCulture);
            }
        }
    
        public static string SquareFeetSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareFeetSymbol", _resourceCulture);
            }
        }
    
        public static string SquareKilometers
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareKilometers", _resourceCulture);
            }
        }
    
        public static string SquareKilometersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareKilometersSymbol", _resourceCulture);
            }
        }
    
        public static string SquareMeters
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareMeters", _resourceCulture);
            }
        }
    
        public static string SquareMetersSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("SquareMetersSymbol", _resourceCulture);
            }
        }
    
        public static string StartMoving
        {
            get
            {
                return 
                    ResourceManager.GetString("StartMoving", _resourceCulture);
            }
        }
    
        public static string StartMovingToSeeCurrentDirection
        {
            get
            {
                return 
                    ResourceManager.GetString("StartMovingToSeeCurrentDirection", _resourceCulture);
            }
        }
    
        public static string StorageCard
        {
            get
            {
                return 
                    ResourceManager.GetString("StorageCard", _resourceCulture);
            }
        }
    
        public static string SupervisorUpdate
        {
            get
            {
                return 
                    ResourceManager.GetString("SupervisorUpdate", _resourceCulture);
            }
        }
    
        public static string SystemString
        {
            get
            {
                return 
                    ResourceManager.GetString("SystemString", _resourceCulture);
            }
        }
    
        /// <summary>
        /// With a plain {0}, an int 1000 prints as "1000". Grouping such as "1,000" appears only if
        /// the template itself uses a specifier like {0:N0}, and then with the separators of the
        /// thread's CurrentCulture.
        /// </summary>
        public static string TextLengthTooLongFormat(object arg0)
        {
            return string.Format(ResourceManager.GetString("TextLengthTooLong", _resourceCulture), arg0);

        }
    
        public static string TimeToGo
        {
            get
            {
                return 
                    ResourceManager.GetString("TimeToGo", _resourceCulture);
            }
        }
    
        public static string TimeToGoAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("TimeToGoAbbrev", _resourceCulture);
            }
        }
    
        public static string Turn
        {
            get
            {
                return 
                    ResourceManager.GetString("Turn", _resourceCulture);
            }
        }
    
        public static string TurnAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("TurnAbbrev", _resourceCulture);
            }
        }
    
        /// <summary>
        /// No default is substituted on a failed lookup anywhere in this class, including here. A
        /// missing Unknown key yields null rather than any fallback text.
        /// </summary>
        public static string Unknown
        {
            get
            {
                return 
                    ResourceManager.GetString("Unknown", _resourceCulture);
            }
        }
    
        public static string UnknownIdentifier
        {
            get
            {
                return 
                    ResourceManager.GetString("UnknownIdentifier", _resourceCulture);
            }
        }
    
        public static string UnknownImageReaderError
        {
            get
            {
                return 
                    ResourceManager.GetString("UnknownImageReaderError", _resourceCulture);
            }
        }
    
        public static string UnknownSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("UnknownSymbol", _resourceCulture);
            }
        }
    
        public static string UpdateReminderCaption
        {
            get
            {
                return 
                    ResourceManager.GetString("UpdateReminderCaption", _resourceCulture);
            }
        }
    
        public static string UpdatesCannotBeApplied
        {
            get
            {
                return 
                    ResourceManager.GetString("UpdatesCannotBeApplied", _resourceCulture);
            }
        }
    
        public static string USSurveyFeet
        {
            get
            {
                return 
                    ResourceManager.GetString("USSurveyFeet", _resourceCulture);
            }
        }
    
        public static string USSurveyFeetSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("USSurveyFeetSymbol", _resourceCulture);
            }
        }
    
        public static string ValueIsNotAValidNumber
        {
            get
            {
                return 
                    ResourceManager.GetString("ValueIsNotAValidNumber", _resourceCulture);
            }
        }
    
        /// <summary>
        /// Both the template and the Culture field are read at call time. A message built before
        /// Culture changes keeps its old language, because strings are not re-localized after they
        /// are returned.
        /// </summary>
        public static string ValueIsNotValidForFormat(object arg0, object arg1)
        {
            return string.Format(ResourceManager.GetString("ValueIsNotValidFor", _resourceCulture), arg0, arg1);

        }
    
        /// <summary>
        /// Numbers passed here are formatted with the general format under CurrentCulture. For
        /// example, 0.25 appears as "0.25" under en-US and "0,25" under fr-FR unless the template
        /// adds its own specifier.
        /// </summary>
        public static string ValueIsOutsideTheValidRange0To1Format(object arg0, object arg1)
        {
            return string.Format(ResourceManager.GetString("ValueIsOutsideTheValidRange0To1", _resourceCulture), arg0, arg1);

        }
    
        /// <summary>
        /// string.Format does not compare arg0 with arg1. Any ordering or type of values reaches
        /// the text unchanged, so whether they form a valid range is up to the caller.
        /// </summary>
        public static string ValueMustBeBetweenMinAndMaxFormat(object arg0, object arg1)
        {
            return string.Format(ResourceManager.GetString("ValueMustBeBetweenMinAndMax", _resourceCulture), arg0, arg1);

        }
    
        /// <summary>
        /// Unlike the neighbouring Value... members, this one is a plain property. If its text
        /// contains placeholders, they come back as literal {0} text, and callers that need to
        /// insert choices must format the string themselves.
        /// </summary>
        public static string ValueMustBeOneOf
        {
            get
            {
                return 
                    ResourceManager.GetString("ValueMustBeOneOf", _resourceCulture);
            }
        }
    
        public static string Velocity
        {
            get
            {
                return 
                    ResourceManager.GetString("Velocity", _resourceCulture);
            }
        }
    
        public static string VelocityAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("VelocityAbbrev", _resourceCulture);
            }
        }
    
        public static string VRS
        {
            get
            {
                return 
                    ResourceManager.GetString("VRS", _resourceCulture);
            }
        }
    
        public static string WAAS
        {
            get
            {
                return 
                    ResourceManager.GetString("WAAS", _resourceCulture);
            }
        }
    
        public static string WestAbbrev
        {
            get
            {
                return 
                    ResourceManager.GetString("WestAbbrev", _resourceCulture);
            }
        }
    
        public static string WestSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("WestSymbol", _resourceCulture);
            }
        }
    
        public static string WGS1984
        {
            get
            {
                return 
                    ResourceManager.GetString("WGS1984", _resourceCulture);
            }
        }
    
        public static string WorldFileIsMissingOrInvalid
        {
            get
            {
                return 
                    ResourceManager.GetString("WorldFileIsMissingOrInvalid", _resourceCulture);
            }
        }
    
        public static string Yards
        {
            get
            {
                return 
                    ResourceManager.GetString("Yards", _resourceCulture);
            }
        }
    
        public static string YardsSymbol
        {
            get
            {
                return 
                    ResourceManager.GetString("YardsSymbol", _resourceCulture);
            }
        }

        /// <summary>
        /// Hidden from IntelliSense by default but still public. Callers may use it directly with
        /// the ResourceNames constants. GetString(name) without a culture uses the thread's
        /// CurrentUICulture rather than Culture, so such lookups can differ from those made through
        /// this class's properties.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        { 
            // Double-checked creation of one shared manager. The unlocked outer check keeps every
            // read after creation lock-free. The lock serializes first-time callers, and the inner
            // check stops a thread that waited on the lock from replacing a manager another thread
            // just created.
            get
            { 
                if (global::System.Object.ReferenceEquals(_resourceManager, null)) 
                { 
                    // Reading InternalSyncObject here creates the lock object on first use. Enter
                    // is called before the try so that the Exit in finally runs only once the lock
                    // is actually held.
                    global::System.Threading.Monitor.Enter(InternalSyncObject); 
    
                    try 
                    { 
                        // A second thread that passed the outer check while the first was creating
                        // the manager arrives here after the lock is released. It finds the field
                        // set and skips the construction.
                        if (global::System.Object.ReferenceEquals(_resourceManager, null))
                        { 
                            // The base name must equal the manifest name of the embedded
                            // resources, and it is resolved against the assembly that contains
                            // Resources. Satellite assemblies for other cultures are located
                            // relative to that same assembly. Interlocked.Exchange writes the
                            // field with a full memory fence, so construction completes before the
                            // field becomes non-null to other threads.
                            global::System.Threading.Interlocked.Exchange(ref _resourceManager, new global::System.Resources.ResourceManager("Brimeto.MGISSDK.Properties.Resources", typeof(Resources).Assembly)); 
                        } 
                    } 
                    finally 
                    { 
                        // Runs even if constructing the manager throws. The lock is then released
                        // and the field stays null, so the next read tries the construction again.
                        global::System.Threading.Monitor.Exit(InternalSyncObject); 
                    } 
                } 
    
                // After the first successful creation this is never null, because _resourceManager
                // is written only inside the locked block above and nothing resets it.
                return _resourceManager; 
            }
        }

        /// <summary>
        /// Reads and writes the shared _resourceCulture with no lock and no validation. A write
        /// from one thread changes the culture used by every later lookup on all threads. Setting
        /// null makes GetString fall back to CurrentUICulture at lookup time, so lookups then
        /// follow each calling thread's own UI culture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return _resourceCulture;
            }
            set
            {
                 // No strings are cached here. Callers that stored earlier results must read the
                 // properties again to get text in the newly assigned culture.
                 _resourceCulture = value; 
            }
        }
        
        /// <summary>
        /// Captured once, during type initialization, from the UI culture of the thread that runs
        /// it. Later changes to CurrentUICulture do not reach it unless Culture is assigned. For
        /// example, if initialization happens under en-US and a worker thread later sets its UI
        /// culture to fr-FR, lookups still use en-US.
        /// </summary>
        private static global::System.Globalization.CultureInfo _resourceCulture = global::System.Globalization.CultureInfo.CurrentUICulture;

        /// <summary>
        /// Public, so any other code that locks on this object contends with the first creation of
        /// the ResourceManager.
        /// </summary>
        public static object InternalSyncObject
        {
            get
            {
                if (global::System.Object.ReferenceEquals(_internalSyncObject, null))
                {
                    // Creates the lock object without taking a lock. CompareExchange stores the
                    // new object only if the field is still null, so when two threads race, one
                    // allocation wins and the other is dropped. The return reads the field rather
                    // than the local allocation, so both threads get the winning instance.
                    global::System.Threading.Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                }

                return _internalSyncObject;
            }
        }

        /// <summary>
        /// Null until ResourceManager is first read. It is written only there, inside the lock.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;
        
        /// <summary>
        /// Null until InternalSyncObject is first read. Once set it is never replaced, because
        /// CompareExchange writes only over null.
        /// </summary>
        private static object _internalSyncObject;
    }
}
