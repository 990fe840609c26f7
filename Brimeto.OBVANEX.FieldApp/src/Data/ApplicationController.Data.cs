using System.IO;
using System.Linq;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;
using Data.Field.Feature;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The application's data: the current project, job and form, sync and the removal of forms.
    /// </summary>
    public partial class ApplicationController
    {
        /// <summary>
        /// The feature chosen on the map or in the form list, or null.
        /// </summary>
        public object SelectedEntity { get; set; }

        /// <summary>
        /// Raised when another project becomes current.
        /// </summary>
        public event System.EventHandler ProjectChanged;

        /// <summary>
        /// The form the form screen shows.
        /// </summary>
        public CollectedFeature CurrentFeature { get; private set; }

        private static string CurrentProjectFile
        {
            get { return Path.Combine(DataFolder, "Projects", "current.txt"); }
        }

        /// <summary>
        /// Makes the project current, with its "just collect" job open; it stays current after a
        /// restart.
        /// </summary>
        public void OpenProject(Project project)
        {
            DataManager.CloseJob();
            DataManager.CurrentProject = project;
            SelectedEntity = null;
            File.WriteAllText(CurrentProjectFile, project.Id);
            DataManager.OpenJob(FieldStore.Local.GetJob(project.Id, FieldStore.DefaultJobId));
            if (ProjectChanged != null)
                ProjectChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Opens the project that was current when the app last ran, if it is still on the device,
        /// and the thumbnail cache the forms' photos and signatures are shown from.
        /// </summary>
        private void RestoreProject()
        {
            ThumbnailCache.Create(DataFolder, DataFolder, new ThumbnailHandler());
            if (!File.Exists(CurrentProjectFile))
                return;
            var project = FieldStore.Local.GetProject(File.ReadAllText(CurrentProjectFile));
            if (project != null)
                OpenProject(project);
        }

        /// <summary>
        /// Starts a new form in the current job: its type is chosen first.
        /// </summary>
        public void CreateNewFeature()
        {
            if (DataManager.CurrentJob == null)
            {
                Services.Get<IAlertService>().Show(Brimeto.OBVANEX.Resources.TerraFlexStrings.AddForm, "Please choose a project first");
                return;
            }
            Services.Get<GalaSoft.MvvmLight.Views.INavigationService>().NavigateTo("FeatureTypesListView");
        }

        /// <summary>
        /// Opens the form screen on the feature.
        /// </summary>
        public void EditFeature(CollectedFeature feature)
        {
            CurrentFeature = feature;
            Services.Get<GalaSoft.MvvmLight.Views.INavigationService>().NavigateTo("FormView");
        }

        /// <summary>
        /// Runs the sync, keeping the app alive meanwhile; the current project and job are read
        /// again afterwards.
        /// </summary>
        private string SyncData(ServiceClient client)
        {
            var activity = CustomActivityBase.CurrentActivity;
            if (activity != null)
                StayAliveService.Start(activity, "Syncing");
            try
            {
                string result = new SyncManager(client, FieldStore.Local).Sync();
                var project = DataManager.CurrentProject;
                if (project != null)
                {
                    var jobId = DataManager.CurrentJob != null ? DataManager.CurrentJob.Id : FieldStore.DefaultJobId;
                    OpenProject(FieldStore.Local.GetProject(project.Id));
                    var job = FieldStore.Local.GetJob(project.Id, jobId);
                    if (job != null)
                        DataManager.OpenJob(job);
                }
                return result;
            }
            finally
            {
                if (activity != null)
                    StayAliveService.Stop(activity);
            }
        }

        /// <summary>
        /// Removes the forms collected in the open project from this device.
        /// </summary>
        public void RemoveProjectForms()
        {
            if (DataManager.CurrentProject == null)
                return;
            int count = FieldStore.Local.RemoveFeatures(DataManager.CurrentProject.Id);
            var jobs = FieldStore.Local.GetJobs(DataManager.CurrentProject.Id);
            foreach (var job in jobs.Where(j => j.PendingDelete))
                FieldStore.Local.DeleteJob(job);
            foreach (var job in jobs.Where(j => !j.IsDefaultJob && !j.PendingDelete && j.Downloaded))
            {
                job.Downloaded = false;
                FieldStore.Local.SaveJob(job);
            }
            Log.Instance.InfoFormat("{0} forms removed from project {1}", count, DataManager.CurrentProject.Name);
        }
    }
}
