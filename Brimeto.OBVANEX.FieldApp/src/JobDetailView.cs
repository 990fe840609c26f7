/*
 * Screen that shows details for one task. It sets the title and adds a JobDetailViewFragment as
 * the whole content. The action bar's up button navigates back through ViewNavigator.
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
    /// Orientation and screen-size changes are handled without restarting the activity, and the
    /// screen is fixed to portrait.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon="@drawable/ic_action_back", ScreenOrientation=ScreenOrientation.Portrait)]			
	public class JobDetailView : ActivityBaseEx<JobDetailViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("JobDetailView created");
            base.OnCreate(bundle);

            Title = TerraFlexStrings.TaskDetails;  

            // The tag lookup finds a fragment the FragmentManager has already restored, so a
            // recreated activity does not add a second copy.
            Fragment fragment = FragmentManager.FindFragmentByTag("jobDetailViewFragment");
            if (fragment == null)
            {
                fragment = new JobDetailViewFragment();
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, fragment, "jobDetailViewFragment");
                transaction.Commit();
            }

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			var id = item.ItemId;
			// Home is the up arrow enabled in OnCreate. Any other item goes to the base class.
			if(id == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true;
			}

            return base.OnOptionsItemSelected(item);
        }

    }
}
