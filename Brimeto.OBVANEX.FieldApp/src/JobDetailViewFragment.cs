using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;
using GalaSoft.MvvmLight.Helpers;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The job's name, status and description, and its download while it is not on the device.
    /// </summary>
    public class JobDetailViewFragment : FragmentBase<JobDetailViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The fragment manager adds the returned view to the container itself, so it is
            // inflated without attaching it here; attaching it as well would add it twice.
            return inflater.Inflate(Resource.Layout.JobDetailViewFragment, container, false);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Name, status and description are copied once, when the view is set up; a later
            // change in the view model does not reach these fields.
            SetTextViewText(Resource.Id.JobDetailName, ViewModel.Name);
            SetTextViewText(Resource.Id.JobDetailStatus, ViewModel.Status);
            SetTextViewText(Resource.Id.JobDetailDescription, ViewModel.Description);

            var download = View.FindViewById<Button>(Resource.Id.JobDetailDownload);
            download.Text = "Download";
            var progress = View.FindViewById<TextView>(Resource.Id.JobDetailProgress);
            // The button is shown only while the job still needs its download; the progress text
            // follows the view model from then on.
            AddBinding(this.SetBinding(() => ViewModel.RequiresDownload, download, () => download.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
            AddBinding(this.SetBinding(() => ViewModel.Progress, progress, () => progress.Text));
            BindViewClickToCommand(Resource.Id.JobDetailDownload, ViewModel.DownloadCommand);
        }
    }
}
