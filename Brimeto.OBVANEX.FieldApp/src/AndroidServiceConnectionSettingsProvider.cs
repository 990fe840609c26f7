using Android.Content;
using Brimeto.Ssi.Connection;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Connection settings handed to the positioning service: simulation, simulator file, logging
    /// flags, Android context and package name.
    /// </summary>
    public class AndroidServiceConnectionSettingsProvider : IAndroidServiceConnectionSettingsProvider
    {
        public bool IsSimulatedMode { get; set; }

        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        public string SimulatorFile { get; set; }

        public bool IsP32LoggingEnabled { get; set; }
        public bool IsRawLoggingEnabled { get; set; }
        public bool IsRtkLoggingEnabled { get; set; }

        public object Context { get; set; }

        public string PackageName { get; set; }

        public ConnectionParameterType ConnectionParameterType
        {
            // Fixed value: this provider always reports a Bluetooth connection, whatever the
            // simulation or logging settings are.
            get { return ConnectionParameterType.Bluetooth; }
        }

        /// <summary>
        /// Takes context and package name from App.ApplicationContext, with simulation and every
        /// logging flag off.
        /// </summary>
        public AndroidServiceConnectionSettingsProvider() : this(App.ApplicationContext, App.ApplicationContext.PackageName)
        {

        }

        public AndroidServiceConnectionSettingsProvider(Context context, string packageName)
            : this(context, false, false, false, false, packageName)
        {

        }

        public AndroidServiceConnectionSettingsProvider(Context context, bool isSimulatedMode, bool isP32LoggingEnabled, bool isRawLoggingEnabled, bool isRtkLoggingEnabled, string packageName)
        {
            IsSimulatedMode = isSimulatedMode;
            IsP32LoggingEnabled = isP32LoggingEnabled;
            IsRawLoggingEnabled = isRawLoggingEnabled;
            IsRtkLoggingEnabled = isRtkLoggingEnabled;
            Context = context;
            PackageName = packageName;
        }
    }
}
