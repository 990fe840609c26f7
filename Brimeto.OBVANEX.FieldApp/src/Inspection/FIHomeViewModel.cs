using System.Linq;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The inspection home: the project's image, the sync state and the count of forms waiting to be
    /// sent, and the way into the project's inspections. Sync and the project choice are the home's.
    /// </summary>
    public class FIHomeViewModel : HomeViewModel
    {
        public FIHomeViewModel()
        {
            ApplicationController.Instance.ProjectChanged += (sender, e) => RaisePropertyChanged(() => ProjectImage);
            SyncManager.StateChanged += (sender, e) =>
            {
                RaisePropertyChanged(() => IsSyncing);
                RaisePropertyChanged(() => WaitingCount);
            };
            ShowInspectionsCommand = new RelayCommand(() => NavigationService.NavigateTo("FIInspectionListView"), () => ApplicationController.Instance.DataManager.CurrentProject != null);
        }

        /// <summary>
        /// The current project's image; null for none.
        /// </summary>
        public byte[] ProjectImage
        {
            get
            {
                var project = ApplicationController.Instance.DataManager.CurrentProject;
                return project != null ? FieldStore.Local.GetProjectImage(project.Id) : null;
            }
        }

        public bool IsSyncing
        {
            get { return SyncManager.State == SyncStates.SyncPending; }
        }

        /// <summary>
        /// How many completed forms the next sync sends; null when none.
        /// </summary>
        public string WaitingCount
        {
            get
            {
                var store = FieldStore.Local;
                int count = store.GetProjects().Sum(p => store.GetFeatures(p.Id, null).Count(f => f.Status == FeatureStatus.Complete && !f.Uploaded));
                return count == 0 ? null : count.ToString();
            }
        }

        public RelayCommand ShowInspectionsCommand { get; private set; }

        /// <summary>
        /// Reads the count again (forms are saved on other screens).
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(() => WaitingCount);
        }
    }
}
