using Android.App;
using Android.Content;
using Android.OS;

namespace Brimeto.OBVANEX.FieldApp
{
    [Service(Exported = false)]
    [IntentFilter(new string[] {"Brimeto.OBVANEX.FieldApp.StayAliveService"})]
    public class StayAliveService : Service
    {
        // Changed only by Start and Stop here, so it is not reset if the system stops the service
        // by itself.
        public static bool Started { get; private set; }

        public static void Start(Activity activity, string text)
        {
            var intent = CreateServiceIntent();
            // The activity's Java class name lets OnStartCommand rebuild an intent for that same
            // activity via Class.ForName.
            intent.PutExtra("activityName", activity.Class.Name);
            intent.PutExtra("text", text);

            activity.StartService(intent);
            Started = true;
        }

        public static void Stop(Activity activity)
        {
            activity.StopService(CreateServiceIntent());
            Started = false;
        }

        private static Intent CreateServiceIntent()
        {
            return new Intent(Application.Context, typeof(StayAliveService));
        }

        #region Service

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var activityName = intent.GetStringExtra("activityName");
            var text = intent.GetStringExtra("text");

            var notificationIntent = new Intent(this, Java.Lang.Class.ForName(activityName));
            // SingleTop makes a tap on the notification reuse the activity already on top instead
            // of stacking a new instance.
            notificationIntent.AddFlags(ActivityFlags.SingleTop);
            var pendingIntent = PendingIntent.GetActivity(this, 1113, notificationIntent, 0);
            var builder = new Notification.Builder(this);
            builder.SetContentIntent(pendingIntent)
                .SetContentTitle("Field Inspector")
                .SetContentText(text)
                .SetSmallIcon(Resource.Drawable.brimeto_logo)
                .SetOngoing(true);
            // Running in the foreground with an ongoing notification keeps the process alive. The
            // notification id must be non-zero.
            StartForeground(64, builder.Build());

            // If the system kills the process, the service is not recreated until Start is called
            // again.
            return StartCommandResult.NotSticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        #endregion
    }
}
