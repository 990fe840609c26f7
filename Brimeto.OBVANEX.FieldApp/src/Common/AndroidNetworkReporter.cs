using Android.Content;
using Android.Net;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Network state from the ConnectivityManager.
    /// </summary>
    public class AndroidNetworkReporter : INetworkReporter
    {
        private readonly ConnectivityManager _connectivityManager;

        public AndroidNetworkReporter(Context context)
        {
            _connectivityManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
        }

        public bool IsConnected
        {
            get
            {
                var info = _connectivityManager.ActiveNetworkInfo;
                // With no active network ActiveNetworkInfo is null, which counts as not connected.
                return info != null && info.IsConnected;
            }
        }
    }
}
