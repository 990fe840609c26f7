using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The inspection home: the project's image (a tap chooses the project), the sync state and the
    /// count of forms waiting (a tap on the sync image syncs), and the way into the inspections.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class FIHomeView : ActivityBaseEx<FIHomeViewModel>
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = TerraFlexStrings.BrimetoTerraFlex;
            SetContentView(Resource.Layout.FIHomeView);

            var projectImage = FindViewById<FIProjectImageView>(Resource.Id.fi_project_image);
            var projectName = FindViewById<TextView>(Resource.Id.fi_project_name);
            var syncImage = FindViewById<FISyncImageView>(Resource.Id.fi_sync_image);
            var syncText = FindViewById<FISyncTextView>(Resource.Id.fi_sync_count);
            AddBinding(this.SetBinding(() => ViewModel.ProjectImage, projectImage, () => projectImage.ProjectImage, BindingMode.OneWay));
            AddBinding(this.SetBinding(() => ViewModel.ProjectName, projectName, () => projectName.Text, BindingMode.OneWay));
            AddBinding(this.SetBinding(() => ViewModel.IsSyncing, syncImage, () => syncImage.AnimateImage, BindingMode.OneWay));
            AddBinding(this.SetBinding(() => ViewModel.WaitingCount, syncText, () => syncText.SyncText, BindingMode.OneWay));

            BindViewClickToCommand(Resource.Id.fi_project_image, ViewModel.ShowProjectsCommand);
            BindViewClickToCommand(Resource.Id.fi_sync_image, ViewModel.SyncCommand);
            BindViewClickToCommand(Resource.Id.fi_inspections, ViewModel.ShowInspectionsCommand);
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.Refresh();
        }

        /// <summary>
        /// As on the other home, Back sends the app to the background.
        /// </summary>
        public override void OnBackPressed()
        {
            MoveTaskToBack(true);
        }
    }
}
