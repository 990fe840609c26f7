using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests.Forms
{
    /// <summary>
    /// Projects, jobs, forms and sync, each run from the start in the host runner against the service stand-in.
    /// </summary>
    [Collection("Phone")]
    public class FormsTests
    {
        [Fact]
        public void SyncDownloadsTwoProjectsWithJobsAndTemplates()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                // The sync option is reached from the screen that up opens.
                phone.Do("up");
                // A first sync brings both projects down, with nothing yet to send.
                Assert.Contains("2 projects downloaded, 0 forms uploaded", phone.Do("tap sync_data_option"));
                phone.Do("dialog OK");
                string projects = phone.Do("tap home_projects");
                Assert.Contains("Parks | Tasks | 1", projects);
                Assert.Contains("Roads | Tasks | 2", projects);
                // Picks the second project, then waits for it to load before its forms are opened.
                phone.Do("item list 1");
                phone.Do("wait 2000");
                phone.Do("tap home_forms");
                Assert.Contains("[1] Pipe", phone.Do("menu AddFeatureMenuItem"));

                // A template the next sync brings in is offered in the same run.
                File.WriteAllText(Path.Combine(data.Store, "roads", "templates", "kerb.json"), "{\"Name\":\"Kerb\",\"GeometryType\":\"Null\"}");
                phone.Do("back");
                phone.Do("back");
                phone.Do("up");
                phone.Do("tap sync_data_option");
                phone.Do("dialog OK");
                phone.Do("tap home_forms");
                // The template brought by this sync is listed with the earlier ones, in the same
                // app run.
                Assert.Contains("[3] Kerb", phone.Do("menu AddFeatureMenuItem"));
            }
        }

        [Fact]
        public void PickProjectListJobsOpenDetailsChooseJob()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                // Index 1 is the Roads project.
                FormsData.SyncAndPick(phone, 1);
                Assert.Contains("home_projects Button \"Roads\"", phone.Screen);
                string jobs = phone.Do("tap home_jobs");
                Assert.Contains("[0] Just collect", jobs);
                Assert.Contains("[2] Sign check | Assigned | Signs on the ring road", jobs);
                string details = phone.Do("tap list[2].JobDetail");
                Assert.Contains("JobDetailName TextView \"Sign check\"", details);
                Assert.Contains("JobDetailDownload Button", details);
                phone.Do("back");
                // Not downloaded yet: choosing it downloads it (in the background); once done, choosing it opens it.
                string screen = phone.Do("item list 2");
                Assert.Contains("JobListView", screen);
                // Polls up to 100 times at 100 ms, about 10 s, for the download to finish and open
                // the job.
                for (int i = 0; i < 100 && !screen.Contains("HomeView"); i++)
                {
                    Thread.Sleep(100);
                    screen = phone.Do("item list 2");
                }
                Assert.Contains("HomeView", screen);
                string forms = phone.Do("tap home_forms");
                Assert.Contains("FeatureListView \"Sign check\"", forms);
                Assert.Contains("[0] Sign | Old stop", forms);
            }
        }

        [Fact]
        public void AddFormFillsEveryKindOfFieldRequiresNameAndListsIt()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                FormsData.SyncAndPick(phone, 1);
                phone.Do("tap home_forms");
                phone.Do("menu AddFeatureMenuItem");
                phone.Do("item list 3");
                // Done refuses a form with no Name and names the missing field.
                Assert.Contains("Required: Name", phone.Do("menu FormDoneMenuItem"));
                phone.Do("dialog OK");
                // The fields are filled row by row in list order. The two OKs close the two
                // dialogs this row opens.
                phone.Do("type list[0].dialog_ValueField Stop sign");
                phone.Do("type list[1].dialog_ValueField 2.5");
                phone.Do("item list 2");
                phone.Do("dialog Yield");
                phone.Do("tap list[3].dialog_RadioButtonYes");
                phone.Do("item list 4");
                phone.Do("dialog OK");
                phone.Do("dialog OK");
                phone.Do("item list 5");
                phone.Do("item list 6");
                phone.Do("draw drawView");
                phone.Do("tap OkBtn");
                Assert.Contains("[0] Sign | Stop sign | 2.5", phone.Do("menu FormDoneMenuItem"));
                // A second form lets search, sort and filter show a difference.
                FormsData.AddSign(phone, "Yield sign", false, false);

                // Only the form saved with Done is Complete. Its values are stored as text, so the
                // Yes answer reads "True".
                var form = data.Forms(data.PhoneProjects, "roads").Single(f => f.GetProperty("Status").GetString() == "Complete");
                var values = form.GetProperty("Values");
                Assert.Equal("Yield", values.GetProperty("Kind").GetString());
                Assert.Equal("True", values.GetProperty("Damaged").GetString());
                Assert.True(values.TryGetProperty("Inspected", out _) && values.TryGetProperty("Photo", out _) && values.TryGetProperty("Signature", out _));

                Assert.Contains("Showing 1 of 2", phone.Do("type SearchView stop"));
                // The search is kept while the list is away, and in its box: clearing the box shows every form.
                phone.Do("back");
                string kept = phone.Do("tap home_forms");
                Assert.Contains("Showing 1 of 2", kept);
                Assert.Contains("SearchView SearchView \"stop\"", kept);
                Assert.DoesNotContain("Showing", phone.Do("type SearchView"));
                phone.Do("menu SortFeaturesListMenuItem");
                // Oldest first puts the first form added at the top.
                Assert.Contains("[0] Sign | Stop sign", phone.Do("dialog Oldest first"));
                phone.Do("menu FilterFeaturesListMenuItem");
                phone.Do("dialog Complete");
                string filtered = phone.Do("dialog OK");
                Assert.Contains("[0] Sign | Yield sign", filtered);
                Assert.DoesNotContain("Stop sign", filtered);
            }
        }

        [Fact]
        public void EditFormRemovesPhotoAndSyncUploadsIt()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                FormsData.SyncAndPick(phone, 1);
                phone.Do("tap home_forms");
                FormsData.AddSign(phone, "Stop sign", true, true);
                phone.Do("item list 0");
                phone.Do("tap NavigationLayout");
                // Cell 0 of the photo grid opens the review of that photo.
                Assert.Contains("ImageReviewView", phone.Do("item list[5].dialog_ImageGridViewField 0"));
                // Answering No here is what drops the photo, as the uploaded values show.
                phone.Do("tap ImageReviewNo");
                phone.Do("menu FormDoneMenuItem");
                phone.Do("back");
                phone.Do("up");
                Assert.Contains("1 forms uploaded", phone.Do("tap sync_data_option"));
                // data.Store is the service's side: the copy there has the name but no Photo.
                var received = data.Forms(data.Store, "roads").Single().GetProperty("Values");
                Assert.Equal("Stop sign", received.GetProperty("Name").GetString());
                Assert.False(received.TryGetProperty("Photo", out _));
            }
        }

        [Fact]
        public void DebugCreateTasksReportsNoProjectAndSendsTasksToTheServiceThatASyncKeeps()
        {
            using (var data = new FormsData())
            {
                // The settings file is written before Start so that debug options are on from
                // launch.
                Directory.CreateDirectory(Path.Combine(data.Folder, "phone", "files"));
                File.WriteAllText(Path.Combine(data.Folder, "phone", "files", "Settings.xml"), "<UserState DebugOptionsEnabled=\"true\" />");
                var phone = data.Start();
                phone.Do("up");
                phone.Do("tap settings_option");
                // With no project open, creating tasks stops with this message.
                Assert.Contains("Open a project first.", CreateOneTask(phone));
                phone.Do("dialog OK");
                phone.Do("back");

                FormsData.SyncAndPick(phone, 1);
                phone.Do("up");
                phone.Do("tap settings_option");
                phone.Do("tap list[5].dialog_CheckedTextView");
                Assert.DoesNotContain("-- dialog", CreateOneTask(phone));
                // Exactly one job file at the service carries the new task.
                Assert.Single(Directory.GetFiles(Path.Combine(data.Store, "roads", "jobs"), "*.json"), f => File.ReadAllText(f).Contains("Test task 1"));
                phone.Do("back");
                phone.Do("up");
                phone.Do("tap sync_data_option");
                phone.Do("dialog OK");
                // The task comes back to the device through the next sync.
                Assert.Contains("] Test task 1", phone.Do("tap home_jobs"));
            }
        }

        /// <summary>
        /// Settings' debug row Create Tasks, one task; the screen once its progress is gone.
        /// </summary>
        private static string CreateOneTask(HostRunner.PhoneProcess phone)
        {
            // The button in row 6 starts task creation, and "1" answers its count dialog.
            phone.Do("tap list[6].dialog_Button");
            string screen = phone.Do("dialog 1");
            // Polls up to 50 times at 200 ms, about 10 s, while the progress text is shown.
            for (int i = 0; i < 50 && screen.Contains("Creating Tasks..."); i++)
            {
                screen = phone.Do("wait 200");
            }
            return screen;
        }

        [Fact]
        public void RemoveFormsOnlyAfterTheConfirm()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                FormsData.SyncAndPick(phone, 1);
                phone.Do("tap home_forms");
                FormsData.AddSign(phone, "Stop sign", false, false);
                phone.Do("back");
                // Once a form exists, the Remove project forms option is enabled.
                Assert.DoesNotContain("Remove project forms\" (disabled)", phone.Do("up"));
                phone.Do("tap remove_project_forms");
                // No leaves the forms on disk; only Yes removes them.
                phone.Do("dialog No");
                Assert.Single(data.Forms(data.PhoneProjects, "roads"));
                phone.Do("up");
                phone.Do("tap remove_project_forms");
                phone.Do("dialog Yes");
                Assert.Empty(data.Forms(data.PhoneProjects, "roads"));
                Assert.Contains("No forms collected", phone.Do("tap home_forms"));
            }
        }
    }
}
