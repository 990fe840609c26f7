/*
 * A portrait-locked login activity. OnCreate sets the localized title, adds the login fragment
 * under its tag unless one already exists, and hides the action bar. Back sends the task to the
 * background.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The activity handles these configuration changes itself instead of being recreated.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class LoginView : ActivityBaseEx<LoginViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = Brimeto.OBVANEX.Resources.TerraFlexStrings.Login;

            // The tag lookup avoids adding a second fragment after the fragment manager restores
            // one.
            var fragment = FragmentManager.FindFragmentByTag("loginViewFragment");
            if (fragment == null)
            {
                fragment = new LoginViewFragment();

                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, fragment, "loginViewFragment");
                ft.Commit();
            }

            SupportActionBar.Hide();
        }

        public override void OnBackPressed()
        {
            // Back leaves the activity in place and only moves its task behind others.
            MoveTaskToBack(true);
        }
    }
}
