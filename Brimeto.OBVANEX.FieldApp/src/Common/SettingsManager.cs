using System.Collections.Generic;
using System.Linq;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The application's settings, read and written through the store given to Create.
    /// </summary>
    public class SettingsManager : SettingsManagerBase
    {
        public const string InternalReceiverName = "Internal";
        public const string BlueBottleName = "Blue Bottle";

        private static SettingsManager _instance;

        private SettingsManager(ISettingsStore store) : base(store)
        {
        }

        public static SettingsManager Instance
        {
            get { return _instance; }
        }

        public static SettingsManager Create(ISettingsStore store)
        {
            _instance = new SettingsManager(store);
            return _instance;
        }

        public static string InternalReceiverDisplayName
        {
            get { return "Device location service"; }
        }

        /// <summary>
        /// The last user name signed in with (or the device's account name before the first sign-in).
        /// </summary>
        public string LastIndentificationText
        {
            get { return GetStringValue("LastIndentificationText") ?? string.Empty; }
            set { SetStringValue("LastIndentificationText", value ?? string.Empty); }
        }

        /// <summary>
        /// Where the sign-in and sync service is (set where the app is installed).
        /// </summary>
        public string ServiceUrl
        {
            get { return GetStringValue("ServiceUrl"); }
            set { SetStringValue("ServiceUrl", value); }
        }

        /// <summary>
        /// The session the service gave at the last sign-in; empty when signed out.
        /// </summary>
        public string SessionToken
        {
            get { return GetStringValue("SessionToken"); }
            set { SetStringValue("SessionToken", value ?? string.Empty); }
        }

        public bool DigitizeHintShown
        {
            get { return GetBoolValue("DigitizeHintShown"); }
            set { SetBoolValue("DigitizeHintShown", value); }
        }

        public string PositionSourceName
        {
            get { return GetStringValue("PositionSourceName"); }
            set { SetStringValue("PositionSourceName", value); }
        }

        public PositionSourceType PositionSourceType
        {
            get { return (PositionSourceType)GetEnumValue("PositionSourceType", typeof(PositionSourceType)); }
            set { SetEnumValue("PositionSourceType", value); }
        }

        /// <summary>
        /// The receiver last chosen; null for none.
        /// </summary>
        public DeviceInfo PositionSourceDeviceInfo
        {
            get { return DeviceInfo.Parse(GetStringValue("PositionSourceDeviceInfo")); }
            set { SetStringValue("PositionSourceDeviceInfo", value == null ? string.Empty : value.ToString()); }
        }

        /// <summary>
        /// A copy: changes are kept only when the list is set back.
        /// </summary>
        public List<DeviceInfo> RecentDevicesList
        {
            get
            {
                return GetStringValue("RecentDevicesList").Split('\n').Select(DeviceInfo.Parse).Where(d => d != null).ToList();
            }
            set { SetStringValue("RecentDevicesList", string.Join("\n", value.Select(d => d.ToString()))); }
        }

        /// <summary>
        /// The antenna chosen in the antenna settings (antenna.ini code); empty for none.
        /// </summary>
        public string AntennaType
        {
            get { return GetStringValue("AntennaType"); }
            set { SetStringValue("AntennaType", value ?? string.Empty); }
        }

        /// <summary>
        /// Where the antenna height is measured to (the index of the antenna's measurement method).
        /// </summary>
        public string AntennaMeasurementMethod
        {
            get { return GetStringValue("AntennaMeasurementMethod"); }
            set { SetStringValue("AntennaMeasurementMethod", value ?? string.Empty); }
        }

        /// <summary>
        /// The antenna height in metres.
        /// </summary>
        public double AntennaHeight
        {
            get { return GetDoubleValue("AntennaHeight"); }
            set { SetDoubleValue("AntennaHeight", value); }
        }

        /// <summary>
        /// The correction source a receiver is configured with.
        /// </summary>
        public string RealtimeSource
        {
            get { return GetStringValue("RealtimeSource"); }
            set { SetStringValue("RealtimeSource", value ?? string.Empty); }
        }

        /// <summary>
        /// Whether the app is the inspection edition: projects of inspections, without jobs.
        /// </summary>
        public bool InspectionEdition
        {
            get { return GetBoolValue("InspectionEdition"); }
        }

        public bool DebugOptionsEnabled
        {
            get { return GetBoolValue("DebugOptionsEnabled"); }
        }

        /// <summary>
        /// A culture name such as "de-DE" that overrides the device's language when debug options are on.
        /// </summary>
        public string Locale
        {
            get { return GetStringValue("Locale"); }
        }
    }
}
