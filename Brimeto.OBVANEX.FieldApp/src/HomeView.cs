/*
 * Runs the home screen: it fills its labels from the view model, binds the user and project names
 * one way, and sends taps on its items to view model commands. OnCreate builds a navigation drawer
 * whose toggle is then synced in OnPostCreate and is also given configuration changes and action
 * bar item taps, so CreateDrawerLayout has to run before those callbacks. Each child of the drawer
 * list that is clickable when OnCreate runs also closes the drawer shortly after a tap. On resume,
 * remove-forms is enabled only while a current project exists, and Back sends the task to the
 * background instead of finishing.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using System;
using Brimeto.OBVANEX.FieldApp;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;
using Android.Runtime;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The listed configuration changes do not recreate the activity; they arrive in
    /// OnConfigurationChanged instead, and the screen stays in portrait.
    /// </summary>
    [Activity(
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeView : ActivityBaseEx<HomeViewModel>
    {
        private DrawerLayout _drawerLayout;
        /// <summary>
        /// Created in CreateDrawerLayout and used later by OnPostCreate, OnConfigurationChanged and
        /// OnOptionsItemSelected.
        /// </summary>
        private ActionBarDrawerToggle _drawerToggle;

        protected override void OnCreate(Bundle bundle)
        {
            Brimeto.MGISSDK.Utilities.Log.Instance.Info("HomeView created");

            base.OnCreate(bundle);
            // set the activity title
            Title = TerraFlexStrings.BrimetoTerraFlex;
            // The layout has to be set before any FindViewById call below, or the lookups return
            // null.
            SetContentView(Resource.Layout.Home_View);

            SetTextViewText(Resource.Id.account_label, ViewModel.AccountLabel);
            SetTextViewText(Resource.Id.project_label, ViewModel.ProjectLabel);
            SetTextViewText(Resource.Id.remove_project_forms, ViewModel.RemoveFormsLabel);
            SetTextViewText(Resource.Id.application_label, ViewModel.ApplicationLabel);
            SetTextViewText(Resource.Id.sync_data_option, ViewModel.SyncLabel);
            SetTextViewText(Resource.Id.gnss_status, ViewModel.LocationStatusLabel);
            SetTextViewText(Resource.Id.settings_option, ViewModel.SettingsLabel);
            SetTextViewText(Resource.Id.about_terraflex, ViewModel.AboutLabel);

            TextView username = FindViewById<TextView>(Resource.Id.username);
            // One way: a change to ViewModel.User updates the text, but edits to the view are
            // never written back.
            AddBinding(this.SetBinding(() => this.ViewModel.User, username, () => username.Text, BindingMode.OneWay));

            // Tapping the user name runs the logout command.
            BindViewClickToCommand(Resource.Id.username, this.ViewModel.LogoutCommand);
            BindViewClickToCommand(Resource.Id.remove_project_forms, this.ViewModel.RemoveFormsCommand);
            BindViewClickToCommand(Resource.Id.sync_data_option, this.ViewModel.SyncCommand);
            BindViewClickToCommand(Resource.Id.gnss_status, this.ViewModel.ShowGnssStatusCommand);
            BindViewClickToCommand(Resource.Id.settings_option, this.ViewModel.ShowSettingsCommand);
            BindViewClickToCommand(Resource.Id.about_terraflex, this.ViewModel.ShowAboutCommand);
            // The main area: the project (its name), its jobs and its forms.
            Button project = FindViewById<Button>(Resource.Id.home_projects);
            AddBinding(this.SetBinding(() => this.ViewModel.ProjectName, project, () => project.Text, BindingMode.OneWay));
            BindViewClickToCommand(Resource.Id.home_projects, this.ViewModel.ShowProjectsCommand);
            BindViewClickToCommand(Resource.Id.home_jobs, this.ViewModel.ShowJobsCommand);
            BindViewClickToCommand(Resource.Id.home_forms, this.ViewModel.ShowFormsCommand);
            BindViewClickToCommand(Resource.Id.home_map, this.ViewModel.ShowMapCommand);
            
            // This must run in OnCreate because OnPostCreate calls SyncState on the toggle it
            // creates.
            CreateDrawerLayout();

            var drawerNavigation = FindViewById<LinearLayout>(Resource.Id.drawer_navigation);
            if (drawerNavigation != null)
            {
                // Only direct children are scanned, and views that are not clickable are skipped.
                for (int x = 0; x < drawerNavigation.ChildCount; x++)
                {
                    var child = drawerNavigation.GetChildAt(x);
                    if (child.Clickable)
                    {
                        // += adds DoClick next to any other Click handlers on the child rather
                        // than replacing them.
                        child.Click += DoClick;
                    }
                }
            }

            // This runs after the loop, so the exit item it may add is not wired to DoClick.
            AddDebugOptions(drawerNavigation);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetIcon(global::Android.Resource.Color.Transparent);
        }

        private void CreateDrawerLayout()
        {
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id._drawer_layout);
            _drawerLayout.SetDrawerShadow(Resource.Drawable.icon, 
                                          GravityCompat.Start);
            // The two string resources describe the open and close actions for accessibility.
            _drawerToggle = new ActionBarDrawerToggle(this, _drawerLayout,
                                                      Resource.String.open_drawer, 
                                                      Resource.String.close_drawer);
            // Registering the toggle lets it follow the drawer's slide, open and close events.
            _drawerLayout.SetDrawerListener(_drawerToggle);
        }

        private void AddDebugOptions(LinearLayout drawerNavigation)
        {
            if (SettingsManager.Instance.DebugOptionsEnabled)
            {
                // The theme wrapper gives the new item the same NavigationDrawerButtons style as
                // the other drawer entries.
                var exitView = new TextView(new ContextThemeWrapper(this, Resource.Style.NavigationDrawerButtons));
                exitView.Text = TerraFlexStrings.Exit;
                exitView.SetSingleLine(true);
                exitView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                // The icon sits at the left edge; the zeros mean no top, right or bottom drawable.
                exitView.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_menu_end_conversation, 0, 0, 0);
                exitView.Click += (param0, param1) =>
                {
                    // The controller is told first because Exit(0) ends the process at once.
                    ApplicationController.Instance.AppExiting();
                    System.Environment.Exit(0);
                };
                drawerNavigation.AddView(exitView);
            }
        }

        public void DoClick(object sender, EventArgs e)
        {
            // wait for the drawer to close itself.
            var handler = new Android.OS.Handler();
            // The 300 ms delay lets the tapped item's own action start before the start-edge
            // drawer closes.
            handler.PostDelayed(() =>
            {
                if(_drawerLayout != null) {
                    _drawerLayout.CloseDrawer(GravityCompat.Start);
                }
            }, 300);
        }

        public void DisableRemoveForms(bool disable)
        {
            var text = FindViewById<TextView>(Resource.Id.remove_project_forms);
            // A disabled view ignores taps, and the colour below marks that state on screen.
            text.Enabled = !disable;

            if (disable)
            {
                text.SetTextColor(this.Resources.GetColor(Resource.Color.TextColorDisabled));
            }
            else
            {
                text.SetTextColor(this.Resources.GetColor(Resource.Color.TextColor));
            }
        }

        public void CloseDrawer()
        {
            // This closes the start-edge drawer at once, with no delay.
            _drawerLayout.CloseDrawer(GravityCompat.Start);
        }

        public override void OnBackPressed()
        {
            // Passing true moves the whole task back even though this activity may not be its
            // root, so Home stays alive and is not finished.
            MoveTaskToBack(true);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            // Syncing after restore makes the drawer indicator match whether the drawer is open or
            // closed.
            _drawerToggle.SyncState();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Because the attribute keeps the activity from being recreated, the toggle must be
            // told about the change here.
            _drawerToggle.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Remove project forms is offered only with a project open (one is chosen in another screen).
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // This runs on every resume, so the item's state updates when the user returns after
            // choosing a project elsewhere.
            DisableRemoveForms(ApplicationController.Instance.DataManager.CurrentProject == null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // This applies fade animations to the transition as this screen leaves.
            OverridePendingTransition (global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toggle handles the home button by opening or closing the drawer; any other item
            // returns false without reaching the base class.
            if (_drawerToggle.OnOptionsItemSelected(item))
            {
                return true;
            }

            return false;
        }
    }
}
