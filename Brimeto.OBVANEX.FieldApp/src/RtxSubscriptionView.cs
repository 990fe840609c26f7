/*
 * Activity for the RTX subscription screen. It sets its title and layout and shows an up button
 * that navigates back through the app's navigator. On pause, if a view has focus, it hides the
 * soft keyboard using that view's window token.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Brimeto.OBVANEX.FieldApp.Common;
using TerraFlex.Resources;
using Brimeto.OBVANEX.Resources;
using Log = Brimeto.MGISSDK.Utilities.Log;

namespace Brimeto.OBVANEX.FieldApp
{
    [Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class RtxSubscriptionView : ActivityBaseEx<RtxSubscriptionViewModel>
    {
        /// <summary>
        /// Android lifecycle
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("RtxSubscriptionView created");
            base.OnCreate(bundle);

            Title = TerraFlexStrings.RtxSubscription;
            SetContentView(TerraFlex.Resources.Resource.Layout.RtxSubscriptionView);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Only a focused view supplies a window token to hide the keyboard from; with no focus
            // there is nothing to do.
            View view = this.CurrentFocus;
            if (view != null)
            {
                var manager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService);
                manager.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Up goes through the app's navigator rather than the default up behaviour; other
                // items fall through to the base class.
                case Android.Resource.Id.Home:
                    ViewNavigator.GoBack();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
