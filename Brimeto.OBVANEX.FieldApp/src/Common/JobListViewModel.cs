using System.Collections.ObjectModel;
using System.Linq;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The current project's jobs. Choosing a downloaded job opens it; choosing one not downloaded
    /// downloads it.
    /// </summary>
    public class JobListViewModel : ViewModelBaseEx
    {
        private readonly ObservableCollection<JobListItem> _jobList = new ObservableCollection<JobListItem>();
        /// <summary>
        /// The project the list was built for. A sync clears it so the next read reloads.
        /// </summary>
        private string _loadedProjectId;

        public JobListViewModel()
        {
            // Stays -1 until a loaded row matches the current job.
            CurrentJobListItemIndex = -1;
            ItemSelectedCommand = new RelayCommand<JobListItem>(SelectItem);
            // Any change of sync state can alter the jobs, so the list is marked stale.
            SyncManager.StateChanged += (sender, e) => _loadedProjectId = null;
        }

        public string NoTasksAssigned
        {
            get { return "No tasks assigned"; }
        }

        /// <summary>
        /// Read again from the store when the current project has changed, or after a sync.
        /// </summary>
        public ObservableCollection<JobListItem> JobList
        {
            get
            {
                var project = ApplicationController.Instance.DataManager.CurrentProject;
                string projectId = project != null ? project.Id : null;
                if (projectId != _loadedProjectId)
                    Load(projectId);
                return _jobList;
            }
        }

        public bool NoJobs
        {
            // The default job doesn't count, so "No tasks assigned" shows when it is the only one.
            get { return !JobList.Any(item => !item.Job.IsDefaultJob); }
        }

        /// <summary>
        /// The row to scroll to when the list shows, -1 for none.
        /// </summary>
        public int CurrentJobListItemIndex { get; set; }

        public RelayCommand<JobListItem> ItemSelectedCommand { get; private set; }

        private void Load(string projectId)
        {
            // Set before the store is read, so the NoJobs notification below, which reads JobList,
            // doesn't load again.
            _loadedProjectId = projectId;
            _jobList.Clear();
            CurrentJobListItemIndex = -1;
            if (projectId == null)
                return;
            var current = ApplicationController.Instance.DataManager.CurrentJob;
            foreach (var job in FieldStore.Local.GetJobs(projectId))
            {
                bool selected = current != null && current.Id == job.Id;
                var item = new JobListItem(job, selected);
                item.Changed += Item_Changed;
                if (selected)
                    CurrentJobListItemIndex = _jobList.Count;
                _jobList.Add(item);
            }
            RaisePropertyChanged(() => NoJobs);
        }

        /// <summary>
        /// Putting the row back in its place makes the list draw it again.
        /// </summary>
        private void Item_Changed(object sender, System.EventArgs e)
        {
            // The sender may be a row from an earlier load that is no longer listed; it is then
            // ignored.
            int index = _jobList.IndexOf((JobListItem)sender);
            if (index != -1)
                _jobList[index] = (JobListItem)sender;
        }

        private void SelectItem(JobListItem item)
        {
            // A row not yet downloaded starts its download; a row downloading ignores the tap;
            // only a downloaded row opens.
            if (item.JobRequiresDownload)
            {
                item.Download();
                return;
            }
            if (item.ShowProgress)
                return;
            Log.Instance.InfoFormat("Job {0} opened", item.Job.IsDefaultJob ? item.JustCollectLabel : item.JobName);
            ApplicationController.Instance.DataManager.OpenJob(item.Job);
            foreach (var other in _jobList)
                other.JobIsSelected = other == item;
            NavigationService.GoBack();
        }
    }
}
