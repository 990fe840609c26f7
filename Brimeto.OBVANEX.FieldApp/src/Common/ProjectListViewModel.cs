using System.Collections.Generic;
using System.Linq;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The projects on the device, the current one first; choosing one makes it current.
    /// </summary>
    public class ProjectListViewModel : ViewModelBaseEx
    {
        private List<ProjectListItem> _projectList;

        public ProjectListViewModel()
        {
            SyncManager.StateChanged += (sender, e) => _projectList = null;
        }

        /// <summary>
        /// The project list's adapter pads this list with empty rows; a padded list is read again
        /// from the store.
        /// </summary>
        public IList<ProjectListItem> ProjectList
        {
            get
            {
                if (_projectList == null || _projectList.Contains(null))
                    _projectList = Load();
                return _projectList;
            }
        }

        public void SelectProject(int index)
        {
            var project = ProjectList[index].Project;
            Log.Instance.InfoFormat("Project {0} selected", project.Name);
            ApplicationController.Instance.OpenProject(project);
            _projectList = null;
        }

        private static List<ProjectListItem> Load()
        {
            var store = FieldStore.Local;
            var current = ApplicationController.Instance.DataManager.CurrentProject;
            return store.GetProjects()
                .OrderBy(p => current != null && p.Id == current.Id ? 0 : 1)
                .Select(p => new ProjectListItem(p, store.GetJobs(p.Id).Count(j => !j.IsDefaultJob), store.GetProjectImage(p.Id)))
                .ToList();
        }
    }
}
