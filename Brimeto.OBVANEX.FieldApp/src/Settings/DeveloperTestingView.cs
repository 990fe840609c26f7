using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Common.StressTest;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Debug tests (reached from Settings when debug options are on): creates test forms or tasks
    /// in the open project, optionally sent to the web, and shows the outcome.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DeveloperTestingView : CustomActivityBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = "Developer Testing";
            SetContentView(Resource.Layout.DeveloperTestingView);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // SendToWeb is read when the button is clicked, so the checkbox state at that moment
            // applies. The test runs on the UI thread, and the screen waits until it ends.
            FindViewById<Button>(Resource.Id.CreateFormsButton).Click += (sender, e) => RunTest("forms", count => new FormCreationTest(count, SendToWeb));
            FindViewById<Button>(Resource.Id.CreateTasksButton).Click += (sender, e) => RunTest("tasks", count => new JobCreation(count, SendToWeb));
        }

        private bool SendToWeb
        {
            get { return FindViewById<CheckBox>(Resource.Id.SendToWebCheckBox).Checked; }
        }

        private void RunTest(string what, Action<int> test)
        {
            var result = FindViewById<TextView>(Resource.Id.TestResult);
            int count;
            // The count must parse as a whole number of at least 1; otherwise nothing runs.
            if (!int.TryParse(FindViewById<EditText>(Resource.Id.TestCount).Text, out count) || count < 1)
            {
                result.Text = "Enter how many to create.";
                return;
            }
            try
            {
                test(count);
                // Shown only when the test returns without throwing, e.g. "Created 5 forms."
                result.Text = string.Format("Created {0} {1}.", count, what);
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Developer test failed", ex);
                // Any failure is logged, and its message replaces the result text.
                result.Text = ex.Message;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow in the action bar acts the same as Back.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
