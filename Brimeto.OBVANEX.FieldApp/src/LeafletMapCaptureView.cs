/*
 * Activity that shows the Leaflet map in portrait with the capture fragment, leaving all setup and
 * navigation to the shared base class.
 */
using Brimeto.OBVANEX.FieldApp.Common;
using Android.App;
using Brimeto.OBVANEX.FieldApp.Maps;

namespace Brimeto.OBVANEX.FieldApp
{
	[Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
		| Android.Content.PM.ConfigChanges.ScreenSize)]
	public class LeafletMapCaptureView : LeafletMapViewBase<LeafletMapCaptureViewModel>
	{
		protected override ILeafletMapViewFragment GetFragment()
		{
			return new LeafletMapCaptureViewFragment();
		}
	}
}
