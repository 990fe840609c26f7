using System;
using System.Threading.Tasks;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A row of the job list. A job not yet downloaded shows its download button; while it
    /// downloads, its progress.
    /// </summary>
    public class JobListItem
    {
        public JobListItem(Job job, bool selected)
        {
            Job = job;
            JobIsSelected = selected;
            // The detail screen reads its row from JobDetailViewModel, so the row is set before
            // navigating.
            ItemDetailSelectedCommand = new RelayCommand<JobListItem>(item =>
            {
                ViewModelLocator.Get<JobDetailViewModel>().Item = item;
                Services.Get<GalaSoft.MvvmLight.Views.INavigationService>().NavigateTo("JobDetailView");
            });
        }

        /// <summary>
        /// Raised on the main thread when the download's state or progress changes.
        /// </summary>
        public event EventHandler Changed;

        public Job Job { get; private set; }

        public string JustCollectLabel
        {
            get { return "Just collect"; }
        }

        public string DefaultJobDescription
        {
            get { return "Collect forms outside a task"; }
        }

        public string JobName
        {
            get { return Job.Name; }
        }

        public string JobStatus
        {
            get { return Job.Status; }
        }

        public string JobDescription
        {
            get { return Job.Description; }
        }

        public bool JobIsSelected { get; set; }

        public bool JobRequiresDownload
        {
            // False while downloading, so the button hides during the download. After a failed
            // download it shows again as long as Job.Downloaded is still false.
            get { return !Job.Downloaded && !ShowProgress; }
        }

        public bool ShowProgress { get; private set; }

        public bool PendingDelete
        {
            get { return Job.PendingDelete; }
        }

        public int PercentDone { get; private set; }

        public RelayCommand<JobListItem> ItemDetailSelectedCommand { get; private set; }

        /// <summary>
        /// Downloads the job's forms from the service in the background.
        /// </summary>
        public void Download()
        {
            // Stops a second download from repeated taps.
            if (ShowProgress || Job.Downloaded)
                return;
            // Looked up on the calling thread, before the work moves to the background.
            var invoker = Services.Get<IMainThreadInvoker>();
            var client = ApplicationController.Instance.CreateServiceClient();
            // Set and announced before the task starts, so progress shows at once.
            ShowProgress = true;
            PercentDone = 0;
            OnChanged();
            Task.Run(() =>
            {
                try
                {
                    // Progress comes from a background thread, so each step is posted to the main
                    // thread, where Changed must be raised.
                    new SyncManager(client, FieldStore.Local).DownloadJob(Job, percent => invoker.BeginInvokeOnMainThread(() =>
                    {
                        PercentDone = percent;
                        OnChanged();
                    }));
                }
                catch (Exception ex)
                {
                    // A failure is only logged; the row goes back to its download button.
                    Log.Instance.Error("Job download failed", ex);
                }
                // Runs after success and failure alike, so the progress display always ends.
                invoker.BeginInvokeOnMainThread(() =>
                {
                    ShowProgress = false;
                    OnChanged();
                });
            });
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
