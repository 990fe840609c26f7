using System;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Resources;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The home screen's drawer: the signed-in user, the project's commands and the app's screens.
    /// </summary>
    public class HomeViewModel : ViewModelBaseEx
    {
        /// <summary>
        /// Keeps User and ProjectName in step with sign-in and project changes made anywhere in the
        /// app.
        /// </summary>
        public HomeViewModel()
        {
            ApplicationController.Instance.SignedInChanged += (sender, e) => RaisePropertyChanged(() => User);

            LogoutCommand = new RelayCommand(Logout);
            RemoveFormsCommand = new RelayCommand(RemoveForms);
            SyncCommand = new RelayCommand(Sync);
            ShowGnssStatusCommand = new RelayCommand(() => NavigationService.NavigateTo("GnssView"));
            ShowSettingsCommand = new RelayCommand(() => NavigationService.NavigateTo("SettingsView"));
            ShowAboutCommand = new RelayCommand(() => NavigationService.NavigateTo("AboutView"));
            ApplicationController.Instance.ProjectChanged += (sender, e) => RaisePropertyChanged(() => ProjectName);
            ShowProjectsCommand = new RelayCommand(() => NavigationService.NavigateTo("ProjectListView"));
            // Jobs need a project; forms and the map need an open job.
            ShowJobsCommand = new RelayCommand(() => NavigationService.NavigateTo("JobListView"), () => ApplicationController.Instance.DataManager.CurrentProject != null);
            ShowFormsCommand = new RelayCommand(() => NavigationService.NavigateTo("FeatureListView"), () => ApplicationController.Instance.DataManager.CurrentJob != null);
            ShowMapCommand = new RelayCommand(() => Maps.MapModel.Instance.ShowMap(), () => ApplicationController.Instance.DataManager.CurrentJob != null);
        }

        public string AccountLabel { get { return "Account"; } }

        public string ProjectLabel { get { return "Project"; } }

        public string RemoveFormsLabel { get { return "Remove project forms"; } }

        public string ApplicationLabel { get { return "Application"; } }

        public string SyncLabel { get { return "Sync"; } }

        public string LocationStatusLabel { get { return TerraFlexStrings.LocationStatus; } }

        public string SettingsLabel { get { return TerraFlexStrings.Settings; } }

        public string AboutLabel { get { return "About"; } }

        /// <summary>
        /// The signed-in user; tapping it signs out.
        /// </summary>
        public string User
        {
            get { return ApplicationController.Instance.UserName; }
        }

        /// <summary>
        /// The current project's name, or what to do without one.
        /// </summary>
        public string ProjectName
        {
            get
            {
                var project = ApplicationController.Instance.DataManager.CurrentProject;
                // With no project open, the prompt takes the name's place in the drawer.
                return project != null ? project.Name : "Choose a project";
            }
        }

        public RelayCommand ShowProjectsCommand { get; private set; }

        public RelayCommand ShowJobsCommand { get; private set; }

        public RelayCommand ShowFormsCommand { get; private set; }

        public RelayCommand ShowMapCommand { get; private set; }

        public RelayCommand LogoutCommand { get; private set; }

        public RelayCommand RemoveFormsCommand { get; private set; }

        public RelayCommand SyncCommand { get; private set; }

        public RelayCommand ShowGnssStatusCommand { get; private set; }

        public RelayCommand ShowSettingsCommand { get; private set; }

        public RelayCommand ShowAboutCommand { get; private set; }

        private void Logout()
        {
            // Signs out before the login screen shows, so it opens with no session.
            ApplicationController.Instance.SignOut();
            ViewNavigator.ShowLogin();
        }

        private void RemoveForms()
        {
            // Forms are removed only when the user confirms; a cancel does nothing.
            AlertService.Confirm(RemoveFormsLabel, "Remove the forms of this project from the device?", remove =>
            {
                if (remove)
                {
                    ApplicationController.Instance.RemoveProjectForms();
                }
            });
        }

        /// <summary>
        /// A refused session leads to the sign-in screen; other failures are shown.
        /// </summary>
        private void Sync()
        {
            // Sync returns the text to show. A failure is logged and its own message is shown
            // instead.
            string message;
            try
            {
                message = ApplicationController.Instance.Sync();
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Sync failed", ex);
                message = ex.Message;
            }
            // Checked after a failure too: whenever the user ends up signed out, the alert is
            // skipped.
            if (!ApplicationController.Instance.IsSignedIn)
            {
                ViewNavigator.ShowLogin();
                return;
            }
            AlertService.Show(SyncLabel, message);
        }
    }
}
