using Android.App;
using Android.OS;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Follows the app's activities to tell when the app goes to the background and comes back.
    /// </summary>
    public class AndroidLifecycleMonitor : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        private int _startedActivities;
        private bool _externalActivityStarting;

        private AndroidLifecycleMonitor()
        {
        }

        public static AndroidLifecycleMonitor Instance { get; private set; }

        public static void Create(Application application)
        {
            Instance = new AndroidLifecycleMonitor();
            application.RegisterActivityLifecycleCallbacks(Instance);
        }

        /// <summary>
        /// The app hands over to another app's screen (camera, e-mail) and expects to come back.
        /// </summary>
        public void ExternalActivityStarting()
        {
            _externalActivityStarting = true;
        }

        public void OnActivityStarted(Activity activity)
        {
            if (_startedActivities++ == 0)
            {
                Log.Instance.Info("Application in the foreground");
                _externalActivityStarting = false;
            }
        }

        public void OnActivityStopped(Activity activity)
        {
            // Activities started before the monitor was created are not counted.
            if (_startedActivities > 0 && --_startedActivities == 0)
            {
                Log.Instance.Info(_externalActivityStarting ? "Application behind an external activity" : "Application in the background");
            }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Log.Instance.DebugFormat("{0} created", activity.GetType().Name);
        }

        public void OnActivityDestroyed(Activity activity)
        {
            Log.Instance.DebugFormat("{0} destroyed", activity.GetType().Name);
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }
    }
}
