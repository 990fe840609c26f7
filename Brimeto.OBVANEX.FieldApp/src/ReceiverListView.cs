/*
 * Screen for choosing a location receiver. It inflates the ReceiverListView layout, sets the title
 * and routes the up button back through ViewNavigator.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Locale and layout-direction changes are listed too, so switching language or text direction
    /// does not restart the activity and its Bluetooth scan.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Locale | ConfigChanges.LayoutDirection | ConfigChanges.ScreenSize, Icon="@drawable/ic_action_back", ScreenOrientation=ScreenOrientation.Portrait)]			
    public class ReceiverListView : ActivityBaseEx<ReceiverListViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("ReceiversView created");
            base.OnCreate(bundle);

            Title = TerraFlexStrings.LocationService;

            SetContentView(Resource.Layout.ReceiverListView);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			var id = item.ItemId; 
			// Returns true after navigating back so the event stops here. Other ids go to the base
			// class.
			if(id == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true; 
			}

            return base.OnOptionsItemSelected(item);
        }
    }
}
