using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The forms of the open job; the list, its search, sort, filter and Add are in
    /// FeatureListViewFragment.
    /// </summary>
    [Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FeatureListView : ActivityBaseEx<FeatureListViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            Log.Instance.Info("FeatureListView created");
            base.OnCreate(bundle);

            // The forms may have changed since the list was last shown (sync, a download, removal).
            ViewModel.Refresh();
            var dataManager = ApplicationController.Instance.DataManager;
            Title = dataManager.CurrentJob == null || dataManager.CurrentJob.IsDefaultJob ? "Forms" : dataManager.CurrentJob.Name;

            // A restored fragment is found by its tag, so a second copy is not added.
            if (FragmentManager.FindFragmentByTag("featureListViewFragment") == null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Add(Android.Resource.Id.Content, new FeatureListViewFragment(), "featureListViewFragment");
                transaction.Commit();
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
