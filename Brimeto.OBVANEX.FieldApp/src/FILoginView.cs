/*
 * Hosts the login fragment as the whole screen of an activity. OnCreate adds it under its tag only
 * when no fragment with that tag exists and hides the action bar, and Back sends the task to the
 * background.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    [Activity(Label = "Login",
        Icon = "@drawable/AppIcon",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FILoginView : ActivityBaseEx<FILoginViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The tag lookup keeps a fragment restored by the fragment manager from being added a
            // second time.
            var fragment = FragmentManager.FindFragmentByTag("fiLoginViewFragment");
            if (fragment == null)
            {
                fragment = new FILoginViewFragment();

                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, "fiLoginViewFragment");
                ft.Commit();
            }

            SupportActionBar.Hide();
        }

         public override void OnBackPressed()
        {
            // The task moves to the background instead of this activity finishing.
            MoveTaskToBack(true);
        }
    }
}
