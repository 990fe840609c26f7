using Android.App;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Keeps the application object and logs the app's passages to other apps' screens.
    /// </summary>
    public class AndroidLifecycleMonitor
    {
        private readonly Application _application;

        private AndroidLifecycleMonitor(Application application)
        {
            _application = application;
        }

        public static AndroidLifecycleMonitor Instance { get; private set; }

        public static void Create(Application application)
        {
            Instance = new AndroidLifecycleMonitor(application);
            Log.Instance.InfoFormat("Application {0} started", application.PackageName);
        }

        /// <summary>
        /// The app hands over to another app's screen (camera, e-mail) and expects to come back.
        /// </summary>
        public void ExternalActivityStarting()
        {
            Log.Instance.Info("Starting an external activity");
        }
    }
}
