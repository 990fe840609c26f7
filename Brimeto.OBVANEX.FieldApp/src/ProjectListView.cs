/*
 * Activity that hosts the project list fragment in portrait, with an up button. Leaving by the up
 * button or the back key first cancels any delayed selection the fragment has queued. This stops a
 * pending timer from selecting a project after the user has already navigated away. Pausing
 * applies a fade transition.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Brimeto.OBVANEX.FieldApp.Common;
using FragmentActivity = Android.Support.V4.App.FragmentActivity;
using TerraFlex.Resources;
using Brimeto.OBVANEX.Resources;
using Log = Brimeto.MGISSDK.Utilities.Log;
namespace Brimeto.OBVANEX.FieldApp
{

    [Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, HardwareAccelerated = true)]
    public class ProjectListView : ActivityBaseEx<ProjectListViewModel>
    {
        #region Fields

        private ProjectListViewFragment _fragment;
        #endregion
        #region Lifecycle

        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("ProjectListView created");
            base.OnCreate(bundle);

            Title = TerraFlexStrings.ProjectList;
            SetContentView(TerraFlex.Resources.Resource.Layout.ProjectListView);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Looked up after SetContentView, because the fragment exists only once the layout is
            // inflated; both navigation handlers rely on this field being set.
            _fragment = FragmentManager.FindFragmentById<ProjectListViewFragment>(TerraFlex.Resources.Resource.Id.fragment);
        }

        /// <summary>
        /// Android lifecycle
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            // Called after base.OnPause, so the fade replaces the default animation for the
            // activity change now under way.
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        #endregion

        #region Events

        /// <summary>
        /// Android Lifecycle
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    _fragment.CancelSelection();
                    ViewNavigator.GoBack();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Android Lifecycle
        /// </summary>
        public override void OnBackPressed()
        {
            _fragment.CancelSelection();
            base.OnBackPressed();
        }

        #endregion
    }
}
