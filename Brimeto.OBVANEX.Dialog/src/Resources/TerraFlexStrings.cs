using System.Globalization;
using System.Resources;

namespace Brimeto.OBVANEX.Resources
{
    /// <summary>
    /// The app's string table (used by the form elements and the field app). The values are read
    /// from TerraFlexStrings.resx, embedded as Brimeto.OBVANEX.Resources.TerraFlexStrings.resources,
    /// through the Culture set here; a culture without its own entry falls back to the neutral
    /// values.
    /// </summary>
    public static class TerraFlexStrings
    {
        /// <summary>
        /// Created on first use by the ResourceManager getter.
        /// </summary>
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    // The base name must match the embedded resource's manifest name, or lookups
                    // throw MissingManifestResourceException.
                    _resourceManager = new ResourceManager("Brimeto.OBVANEX.Resources.TerraFlexStrings", typeof(TerraFlexStrings).Assembly);
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property reads the key of the same name; GetString returns null when neither
        /// Culture nor the neutral values hold that key.
        /// </summary>
        public static string AddForm
        {
            get { return ResourceManager.GetString("AddForm", Culture); }
        }

        public static string AntennaSettings
        {
            get { return ResourceManager.GetString("AntennaSettings", Culture); }
        }

        public static string Area
        {
            get { return ResourceManager.GetString("Area", Culture); }
        }

        public static string BaseMaps
        {
            get { return ResourceManager.GetString("BaseMaps", Culture); }
        }

        public static string BluetoothConnectionErrorMessage
        {
            get { return ResourceManager.GetString("BluetoothConnectionErrorMessage", Culture); }
        }

        public static string BluetoothConnectionErrorTitle
        {
            get { return ResourceManager.GetString("BluetoothConnectionErrorTitle", Culture); }
        }

        public static string BluetoothDisabled
        {
            get { return ResourceManager.GetString("BluetoothDisabled", Culture); }
        }

        public static string BrimetoTerraFlex
        {
            get { return ResourceManager.GetString("BrimetoTerraFlex", Culture); }
        }

        public static string Cancel
        {
            get { return ResourceManager.GetString("Cancel", Culture); }
        }

        public static string Clear
        {
            get { return ResourceManager.GetString("Clear", Culture); }
        }

        public static string ClearPosition
        {
            get { return ResourceManager.GetString("ClearPosition", Culture); }
        }

        public static string ClearPositions
        {
            get { return ResourceManager.GetString("ClearPositions", Culture); }
        }

        public static string ClearRecentList
        {
            get { return ResourceManager.GetString("ClearRecentList", Culture); }
        }

        public static string Close
        {
            get { return ResourceManager.GetString("Close", Culture); }
        }

        public static string ConnectedToReceiverFormat(string deviceName)
        {
            // The stored text may use only {0}, the device name; any higher placeholder makes
            // string.Format throw FormatException. A null Culture formats with the current
            // culture. A missing key makes string.Format throw ArgumentNullException.
            return string.Format(Culture, ResourceManager.GetString("ConnectedToReceiverFormat", Culture), deviceName);
        }

        public static string ConnectionFailed
        {
            get { return ResourceManager.GetString("ConnectionFailed", Culture); }
        }

        public static string DragMarkerToAdjust
        {
            get { return ResourceManager.GetString("DragMarkerToAdjust", Culture); }
        }

        public static string EnableGPS
        {
            get { return ResourceManager.GetString("EnableGPS", Culture); }
        }

        public static string Error
        {
            get { return ResourceManager.GetString("Error", Culture); }
        }

        public static string Exit
        {
            get { return ResourceManager.GetString("Exit", Culture); }
        }

        /// <summary>
        /// The key keeps the property's name as it stands.
        /// </summary>
        public static string FI_CreateNew
        {
            get { return ResourceManager.GetString("FI_CreateNew", Culture); }
        }

        public static string FailedToConnect
        {
            get { return ResourceManager.GetString("FailedToConnect", Culture); }
        }

        public static string Filter
        {
            get { return ResourceManager.GetString("Filter", Culture); }
        }

        public static string FilterForms
        {
            get { return ResourceManager.GetString("FilterForms", Culture); }
        }

        public static string InvalidAntennaHeightTitle
        {
            get { return ResourceManager.GetString("InvalidAntennaHeightTitle", Culture); }
        }

        public static string InvalidGeometry
        {
            get { return ResourceManager.GetString("InvalidGeometry", Culture); }
        }

        public static string LeaveCollectMessageFormat(string typeName)
        {
            // The stored text may use only {0}, the type name; a missing key makes string.Format
            // throw ArgumentNullException.
            return string.Format(Culture, ResourceManager.GetString("LeaveCollectMessageFormat", Culture), typeName);
        }

        public static string Line
        {
            get { return ResourceManager.GetString("Line", Culture); }
        }

        public static string LocationService
        {
            get { return ResourceManager.GetString("LocationService", Culture); }
        }

        public static string LocationStatus
        {
            get { return ResourceManager.GetString("LocationStatus", Culture); }
        }

        public static string Login
        {
            get { return ResourceManager.GetString("Login", Culture); }
        }

        public static string Map
        {
            get { return ResourceManager.GetString("Map", Culture); }
        }

        public static string Next
        {
            get { return ResourceManager.GetString("Next", Culture); }
        }

        public static string No
        {
            get { return ResourceManager.GetString("No", Culture); }
        }

        public static string None
        {
            get { return ResourceManager.GetString("None", Culture); }
        }

        public static string Ok
        {
            get { return ResourceManager.GetString("Ok", Culture); }
        }

        public static string Other
        {
            get { return ResourceManager.GetString("Other", Culture); }
        }

        public static string OverrideRequiredAccuracy
        {
            get { return ResourceManager.GetString("OverrideRequiredAccuracy", Culture); }
        }

        public static string PleaseEnableBluetooth
        {
            get { return ResourceManager.GetString("PleaseEnableBluetooth", Culture); }
        }

        public static string PleaseSpecify
        {
            get { return ResourceManager.GetString("PleaseSpecify", Culture); }
        }

        public static string Point
        {
            get { return ResourceManager.GetString("Point", Culture); }
        }

        public static string ProjectList
        {
            get { return ResourceManager.GetString("ProjectList", Culture); }
        }

        public static string Remove
        {
            get { return ResourceManager.GetString("Remove", Culture); }
        }

        public static string Replace
        {
            get { return ResourceManager.GetString("Replace", Culture); }
        }

        public static string RtxSubscription
        {
            get { return ResourceManager.GetString("RtxSubscription", Culture); }
        }

        public static string SaveCollect
        {
            get { return ResourceManager.GetString("SaveCollect", Culture); }
        }

        public static string SendLogFile
        {
            get { return ResourceManager.GetString("SendLogFile", Culture); }
        }

        public static string Settings
        {
            get { return ResourceManager.GetString("Settings", Culture); }
        }

        public static string Skip
        {
            get { return ResourceManager.GetString("Skip", Culture); }
        }

        public static string SortBy
        {
            get { return ResourceManager.GetString("SortBy", Culture); }
        }

        public static string SortForms
        {
            get { return ResourceManager.GetString("SortForms", Culture); }
        }

        public static string TaskDetails
        {
            get { return ResourceManager.GetString("TaskDetails", Culture); }
        }

        public static string TaskList
        {
            get { return ResourceManager.GetString("TaskList", Culture); }
        }

        public static string Tasks
        {
            get { return ResourceManager.GetString("Tasks", Culture); }
        }

        public static string Tutorial
        {
            get { return ResourceManager.GetString("Tutorial", Culture); }
        }

        public static string UseInternalLocationService
        {
            get { return ResourceManager.GetString("UseInternalLocationService", Culture); }
        }

        public static string Yes
        {
            get { return ResourceManager.GetString("Yes", Culture); }
        }

        public static string ZoomToExtents
        {
            get { return ResourceManager.GetString("ZoomToExtents", Culture); }
        }
    }
}
