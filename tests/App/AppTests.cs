using System;
using System.IO;
using HostRunner;
using SyncService;
using Xunit;

namespace Tests.App
{
    /// <summary>
    /// Tests that start the phone: the phone's settings are the process's environment, so they run alone.
    /// </summary>
    [CollectionDefinition("Phone", DisableParallelization = true)]
    public class PhoneCollection
    {
    }

    /// <summary>
    /// The app's jobs, each from the start in the host runner, against the sign-in and sync service stand-in
    /// holding one account.
    /// </summary>
    [Collection("Phone")]
    public class AppTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "apptests-" + Guid.NewGuid().ToString("N"));
        private readonly SyncServer _service;
        /// <summary>
        /// Read before any phone starts, so Dispose can put the variable back once this test's
        /// phones are done.
        /// </summary>
        private readonly string _dataDir = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");

        public AppTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "service"));
            // The only account, in the user<TAB>password form; SignIn types the same pair.
            File.WriteAllText(Path.Combine(_folder, "service", "accounts.txt"), "surveyor\tsecret\n");
            _service = new SyncServer(Path.Combine(_folder, "service"));
            _service.Start();
        }

        public void Dispose()
        {
            // The service is closed before its folder is deleted, so no request is handled while
            // the folder is being removed.
            _service.Dispose();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", _dataDir);
            Directory.Delete(_folder, true);
        }

        private PhoneProcess StartPhone()
        {
            // Every start is a new phone process on the same data folder, so a session stored by
            // one start is found by the next.
            return PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(_folder, "phone"), "FIELDAPP_SERVICE_URL=" + _service.Url);
        }

        private static PhoneProcess SignIn(PhoneProcess phone)
        {
            phone.Do("type login_user surveyor");
            phone.Do("type login_password secret");
            phone.Do("tap login_button");
            return phone;
        }

        [Fact]
        public void StartShowsLoginWithoutAStoredSessionAndHomeWithOne()
        {
            Assert.StartsWith("== LoginView", StartPhone().Screen);

            SignIn(StartPhone());
            var phone = StartPhone();
            Assert.StartsWith("== HomeView", phone.Screen);
            Assert.Contains("username TextView \"surveyor\"", phone.Do("up"));
        }

        [Fact]
        public void StartDropsASessionTheServiceRefusesAndKeepsTheUserWhenTheServiceIsAway()
        {
            SignIn(StartPhone());
            // Emptying the sessions folder makes the service refuse the stored token. The folder
            // is made again because the next sign-in writes its session file there and would fail
            // without it.
            Directory.Delete(Path.Combine(_folder, "service", "sessions"), true);
            Directory.CreateDirectory(Path.Combine(_folder, "service", "sessions"));
            Assert.StartsWith("== LoginView", StartPhone().Screen);

            SignIn(StartPhone());
            // With the service gone, the stored session cannot be checked, and it is kept rather
            // than dropped.
            _service.Dispose();
            Assert.StartsWith("== HomeView", StartPhone().Screen);
        }

        [Fact]
        public void SignInFlagsAnEmptyFieldRefusesAWrongPasswordAndSignsOut()
        {
            var phone = StartPhone();
            phone.Do("type login_user surveyor");
            Assert.Contains("login_message TextView \"Please enter your password\"", phone.Do("tap login_button"));
            Assert.Contains("login_password LoginEditText \"\" (hint \"Password\") (focused)", phone.Screen);

            phone.Do("type login_password wrong");
            string refused = phone.Do("tap login_button");
            Assert.StartsWith("== LoginView", refused);
            Assert.Contains("\"Wrong user name or password\"", refused);

            phone.Do("type login_password secret");
            Assert.StartsWith("== HomeView", phone.Do("tap login_button"));
            phone.Do("up");
            // Tapping the user name in the drawer signs out, so the next start finds no session.
            Assert.StartsWith("== LoginView", phone.Do("tap username"));
            Assert.StartsWith("== LoginView", StartPhone().Screen);
        }

        [Fact]
        public void HomeDrawerItemsDoWhatTheirCommandsSay()
        {
            var phone = SignIn(StartPhone());
            phone.Do("up");
            string about = phone.Do("tap about_terraflex");
            Assert.StartsWith("== AboutView", about);
            Assert.Contains("about_version TextView \"Version ", about);
            Assert.StartsWith("== HomeView", phone.Do("up"));

            phone.Do("up");
            Assert.StartsWith("== SettingsView", phone.Do("tap settings_option"));
            phone.Do("back");
            phone.Do("up");
            Assert.StartsWith("== GnssStatusView", phone.Do("tap gnss_status"));
            phone.Do("back");

            // No project is open: Remove project forms is not offered (with one, tests/Forms).
            Assert.Contains("remove_project_forms TextView \"Remove project forms\" (disabled)", phone.Do("up"));
            string sync = phone.Do("tap sync_data_option");
            Assert.Contains("-- dialog \"Sync\"", sync);
            Assert.Contains("projects downloaded", sync);
        }
    }
}
