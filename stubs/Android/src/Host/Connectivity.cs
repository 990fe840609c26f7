// Stand-in for the Android/Java binding API (Android.Net.ConnectivityManager): the phone's network state, connected
// unless the setting ANDROID_NETWORK is "off". Installed as the "connectivity" system service when this assembly loads.
using System.Runtime.CompilerServices;

namespace Android.Net
{
	public class ConnectivityManager : Java.Lang.Object
	{
		[ModuleInitializer]
		internal static void Install()
		{
			Android.Content.Context.SetSystemService(Android.Content.Context.ConnectivityService, new ConnectivityManager());
		}

		/// <summary>The network in use, or null when there is none.</summary>
		public NetworkInfo ActiveNetworkInfo
		{
			get { return System.Environment.GetEnvironmentVariable("ANDROID_NETWORK") == "off" ? null : new NetworkInfo(); }
		}
	}

	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected { get { return true; } }
	}
}
