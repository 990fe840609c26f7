using System;
using System.IO;
using System.Linq;
using GnssDevices;
using HostRunner;
using SyncService;

namespace Tests.Receivers
{
    /// <summary>
    /// The app run from the start in the host runner and signed in, with the GNSS receiver stand-in behind
    /// the Bluetooth stand-in's bonded device "Rover", and a bonded "Ghost" whose port nobody listens on.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        private readonly SyncServer _service;

        public AppRun(string folder = null, bool bluetooth = true, DateTime? rtxStart = null, DateTime? rtxEnd = null,
            ReceiverProtocol protocol = ReceiverProtocol.DCOL, string location = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "receivers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "service"));
            File.WriteAllText(Path.Combine(Folder, "service", "accounts.txt"), "surveyor\tsecret\n");
            _service = new SyncServer(Path.Combine(Folder, "service"));
            _service.Start();
            Receiver = new ReceiverStandIn(47.5, 8.25, 412.5, 9, protocol) { BatteryPercent = 64, RtxStart = rtxStart, RtxEnd = rtxEnd };
            Receiver.Start();
            Phone = PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(Folder, "phone"), "FIELDAPP_SERVICE_URL=" + _service.Url,
                "ANDROID_BLUETOOTH_ENABLED=" + (bluetooth ? "true" : "false"),
                "ANDROID_BLUETOOTH_DEVICES=Rover,00:11:22:33:44:55,127.0.0.1:" + Receiver.Port + ";Ghost,00:11:22:33:44:66,127.0.0.1:1",
                "ANDROID_LOCATION=" + location);
            if (Phone.Screen.Contains("LoginView"))
            {
                Do("type login_user surveyor", "type login_password secret", "tap login_button");
            }
        }

        public string Folder { get; private set; }

        public ReceiverStandIn Receiver { get; private set; }

        public PhoneProcess Phone { get; private set; }

        /// <summary>
        /// Runs the actions in turn; the screen after the last.
        /// </summary>
        public string Do(params string[] actions)
        {
            foreach (var action in actions)
            {
                Phone.Do(action);
            }
            return Phone.Screen;
        }

        /// <summary>
        /// Lets the app run (a receiver connects on its own thread) until the screen shows what is awaited,
        /// for up to 10 s; the screen then.
        /// </summary>
        public string WaitFor(Func<string, bool> shown)
        {
            for (int i = 0; i < 50 && !shown(Phone.Screen); i++)
            {
                Phone.Do("wait 200");
            }
            return Phone.Screen;
        }

        /// <summary>
        /// The number of the list row that starts with the text.
        /// </summary>
        public static int Row(string screen, string text)
        {
            string row = screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("[") && l.Contains("] " + text));
            return int.Parse(row.Substring(1, row.IndexOf(']') - 1));
        }

        /// <summary>
        /// Home's drawer, Settings, Location service: the receiver driver's licence error comes first, then the
        /// receiver list.
        /// </summary>
        public string OpenReceiverList()
        {
            string screen = Do("up", "tap settings_option", "item android:list 0");
            if (!screen.Contains("dialog \"Ssi Licence\""))
            {
                throw new InvalidOperationException(screen);
            }
            return Do("dialog Yes");
        }

        /// <summary>
        /// Connects Rover from the receiver list and goes back to Settings.
        /// </summary>
        public string ConnectRover()
        {
            Do("item android:list " + Row(OpenReceiverList(), "Rover"));
            WaitFor(s => s.Contains("] Rover |") && s.Contains("| Connected"));
            return Do("up");
        }

        public void Dispose()
        {
            Receiver.Dispose();
            _service.Dispose();
            // The stand-ins read these when a phone starts: the next one starts without this one's devices.
            Environment.SetEnvironmentVariable("ANDROID_BLUETOOTH_DEVICES", null);
            Environment.SetEnvironmentVariable("ANDROID_BLUETOOTH_ENABLED", null);
            Environment.SetEnvironmentVariable("ANDROID_LOCATION", null);
        }
    }
}
