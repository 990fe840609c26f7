/*
 * Screen for the task list. It inflates the JobListView layout, sets the title and routes the
 * action bar's up button to ViewNavigator.GoBack.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Resources;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]			
	public class JobListView : ActivityBaseEx<JobListViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
            Log.Instance.Info("JobListView created");
			base.OnCreate(bundle);

            Title = TerraFlexStrings.TaskList;
            SetContentView(Resource.Layout.JobListView); 
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
		{
			var id = item.ItemId;
			// Only the up arrow is handled here and reports true. Other items fall through to the
			// base class.
			if(id == Android.Resource.Id.Home)
			{
				ViewNavigator.GoBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
		}
	}
}
