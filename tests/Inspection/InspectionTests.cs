using System;
using System.IO;
using Brimeto.MGISSDK.Utilities;
using HostRunner;
using SyncService;
using Xunit;

namespace Tests.Inspection
{
    /// <summary>
    /// The inspection edition's jobs, each from the start in the host runner, signed in against the sync service
    /// stand-in, whose account holds a project with an image and an inspection template with a sub-inspection.
    /// </summary>
    [Collection("Phone")]
    public class InspectionTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, and Dispose deletes it, so no test sees
        /// another's phone or service data.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "inspection-" + Guid.NewGuid().ToString("N"));
        private readonly SyncServer _service;
        private readonly PhoneProcess _phone;

        public InspectionTests()
        {
            // The service serves files/<account>/projects/<project id>, and the template goes
            // under its templates folder.
            string project = Path.Combine(_folder, "service", "files", "surveyor", "projects", "p1");
            Directory.CreateDirectory(Path.Combine(project, "templates"));
            // Each line of accounts.txt is user, tab, password.
            File.WriteAllText(Path.Combine(_folder, "service", "accounts.txt"), "surveyor\tsecret\n");
            File.WriteAllText(Path.Combine(project, "project.json"), "{\"Name\":\"Harbour\"}");
            File.WriteAllBytes(Path.Combine(project, "image.jpg"), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            // The SubInspection field's choices, Deck and Piers, are the steps the sub-inspection
            // tests open. "Null" geometry means the form takes no position.
            File.WriteAllText(Path.Combine(project, "templates", "bridge.json"), "{\"Name\":\"Bridge\",\"GeometryType\":\"Null\",\"Fields\":["
                + "{\"Name\":\"Notes\",\"Kind\":\"Text\"},{\"Name\":\"Checks\",\"Kind\":\"SubInspection\",\"Choices\":[\"Deck\",\"Piers\"]}]}");
            // This is written into the phone's data folder before the phone starts, so it comes up
            // in the inspection edition.
            new XmlSettingsStore(Path.Combine(_folder, "phone", "files", "Settings.xml")).Save("InspectionEdition", true);
            _service = new SyncServer(Path.Combine(_folder, "service"));
            _service.Start();

            // ANDROID_DATA_DIR is the same folder the settings were written to.
            _phone = PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(_folder, "phone"), "FIELDAPP_SERVICE_URL=" + _service.Url);
            Assert.StartsWith("== FILoginView", _phone.Screen);
            _phone.Do("type login_user surveyor");
            _phone.Do("type login_password secret");
            // A fresh sign-in leads to the tutorial first, so each test starts from there.
            Assert.StartsWith("== TutorialView", _phone.Do("tap login_button"));
        }

        public void Dispose()
        {
            // The service is disposed before the folder it serves from is deleted.
            _service.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Past the tutorial, syncs and chooses the project.
        /// </summary>
        private void OpenProject()
        {
            _phone.Do("tap tutorial_skip");
            _phone.Do("tap fi_sync_image");
            // The sync result dialog has to be dismissed before the project can be chosen.
            _phone.Do("dialog OK");
            _phone.Do("tap fi_project_image");
            _phone.Do("item list 0");
        }

        [Fact]
        public void InspectionHomeShowsTheProjectAndTheFormsWaitingUntilSynced()
        {
            OpenProject();
            Assert.StartsWith("== FIHomeView", _phone.Screen);
            Assert.Contains("fi_project_name TextView \"Harbour\"", _phone.Screen);
            // With nothing waiting to upload, the count is not shown at all.
            Assert.DoesNotContain("fi_sync_count", _phone.Screen);

            _phone.Do("tap fi_inspections");
            _phone.Do("tap fi_inspection_new");
            _phone.Do("item list 1");
            _phone.Do("menu FormDoneMenuItem");
            // Only a form marked done counts as waiting for sync.
            Assert.Contains("fi_sync_count FISyncTextView \"1\"", _phone.Do("up"));

            Assert.Contains("1 projects downloaded, 1 forms uploaded", _phone.Do("tap fi_sync_image"));
            // After the upload the count disappears again.
            Assert.DoesNotContain("fi_sync_count", _phone.Do("dialog OK"));
        }

        [Fact]
        public void SubInspectionOpenedFromAnInspectionCountsOnItsElementWhenCompleted()
        {
            OpenProject();
            _phone.Do("tap fi_inspections");
            _phone.Do("tap fi_inspection_new");
            _phone.Do("item list 1");
            // Save, unlike Done, leaves the form as a draft.
            _phone.Do("menu FormSaveMenuItem");
            Assert.Contains("[0] Bridge (Draft)", _phone.Screen);

            Assert.Contains("[1] Checks | 0 done", _phone.Do("item fi_inspection_list 0"));
            _phone.Do("type list[0].dialog_ValueField Rust on rail");
            _phone.Do("item list 1");
            // Choosing Deck opens the sub-inspection for that step.
            Assert.StartsWith("== FISubInspectionView \"Deck\"", _phone.Do("dialog Deck"));
            string form = _phone.Do("tap fi_subinspection_complete");
            Assert.StartsWith("== FormView", form);
            // Only completing the sub-inspection counts the step.
            Assert.Contains("[1] Checks | 1 done", form);
        }

        [Fact]
        public void SubInspectionLeftUncompletedCountsNothingAndAStepDoneTwiceCountsOnce()
        {
            OpenProject();
            _phone.Do("tap fi_inspections");
            _phone.Do("tap fi_inspection_new");
            _phone.Do("item list 1");
            _phone.Do("item list 1");
            _phone.Do("dialog Piers");
            // Leaving Piers with "up" instead of completing it adds nothing.
            Assert.Contains("[1] Checks | 0 done", _phone.Do("up"));
            for (int time = 0; time < 2; time++)
            {
                _phone.Do("item list 1");
                _phone.Do("dialog Deck");
                _phone.Do("tap fi_subinspection_complete");
            }
            // Completing Deck twice still counts one step.
            Assert.Contains("[1] Checks | 1 done", _phone.Screen);
        }

        [Fact]
        public void InspectionEditionRestartsAtItsHomeAndASessionRefusedAtSyncLeadsToItsSignIn()
        {
            _phone.Do("tap tutorial_skip");
            // A second process on the same data folder skips the sign-in, because the session and
            // edition were kept.
            var restarted = PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(_folder, "phone"), "FIELDAPP_SERVICE_URL=" + _service.Url);
            Assert.StartsWith("== FIHomeView", restarted.Screen);

            // With its session files gone, the service refuses the phone's session at the next
            // sync, and the phone returns to sign-in.
            foreach (string session in Directory.GetFiles(Path.Combine(_folder, "service", "sessions")))
            {
                File.Delete(session);
            }
            Assert.StartsWith("== FILoginView", restarted.Do("tap fi_sync_image"));
        }

        [Fact]
        public void TutorialPagesToTheLastPageWhereSkipBecomesClose()
        {
            Assert.Contains("tutorialImg ImageView", _phone.Screen);
            for (int page = 1; page < 10; page++)
            {
                // Nine taps keep "Skip"; the tenth reaches the last page.
                Assert.Contains("tutorial_skip Button \"Skip\"", _phone.Do("tap tutorial_next"));
            }
            string last = _phone.Do("tap tutorial_next");
            Assert.Contains("tutorial_skip Button \"Close\"", last);
            Assert.DoesNotContain("tutorial_next", last);
            Assert.StartsWith("== FIHomeView", _phone.Do("tap tutorial_skip"));
        }
    }
}
