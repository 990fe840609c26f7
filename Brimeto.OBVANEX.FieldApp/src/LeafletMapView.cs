/*
 * Activity that shows the Leaflet map with the view fragment; all behaviour comes from the shared
 * base, and the listed configuration changes, such as locale or screen size, are handled without
 * recreating it.
 */
using Android.App;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{	
	[Activity(Icon = "@drawable/ic_action_back", HardwareAccelerated = true, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
	public class LeafletMapView : LeafletMapViewBase<LeafletMapViewModel>
	{
		protected override ILeafletMapViewFragment GetFragment()
		{
			return new LeafletMapViewFragment();
		}
	}
}
