using System;
using System.IO;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Geometries;
using Data.Field;
using GnssDevices;
using TerraFlex.Core.Features;
using Xunit;
using static Tests.Receivers.AppRun;

namespace Tests.Receivers
{
    /// <summary>
    /// Receivers, GNSS status and settings, each run from the start in the host runner.
    /// </summary>
    [Collection("Phone")]
    public class ReceiverTests
    {
        [Fact]
        public void ReceiverListConnectsFailsAndClearsTheRecentOnes()
        {
            using var app = new AppRun();
            string screen = app.OpenReceiverList();
            // List rows read "[n] name", so "] " matches the start of a row's name.
            Assert.Contains("] Rover", screen);
            Assert.Contains("] Ghost", screen);
            Assert.Contains("] Device location service", screen);
            Assert.DoesNotContain("Recent receivers", screen);

            // Row looks the label up on the latest screen, because adding the recent list moves
            // every row down.
            app.Do("item android:list " + Row(screen, "Rover"));
            screen = app.WaitFor(s => s.Contains("Rover | StandIn | Connected"));
            Assert.Contains("toast \"Connected to Rover\"", screen);
            // Recent receivers is listed above the connected one.
            Assert.True(Row(screen, "Recent receivers") < Row(screen, "Rover"));

            app.Do("item android:list " + Row(screen, "Ghost"));
            app.WaitFor(s => s.Contains("dialog \"Bluetooth connection error\""));
            // The failed connection is shown on the row once the error dialog is dismissed.
            Assert.Contains("Ghost | Connection failed", app.Do("dialog OK"));

            // Clearing the recent receivers removes the section's heading too.
            Assert.DoesNotContain("Recent receivers", app.Do("menu ReceiverListViewClearRecent"));
        }

        [Theory]
        [InlineData(ReceiverProtocol.DCOL, true, "Accuracy: H [0-9.]+ m, V [0-9.]+ m")]
        [InlineData(ReceiverProtocol.NMEA, false, "Accuracy: -")]
        public void GnssStatusShowsWhatTheReceiverSends(ReceiverProtocol protocol, bool reportsBattery, string accuracy)
        {
            using var app = new AppRun(protocol: protocol);
            app.ConnectRover();
            app.Do("up", "up", "tap gnss_status");
            // The wait needs both satellites and a position, so the first update alone does not
            // count.
            string screen = app.WaitFor(s => s.Contains("Satellites: 9") && s.Contains("Latitude: 47"));
            Assert.Contains("GnssReceiver TextView \"Rover\"", screen);
            Assert.Contains("Latitude: 47.50000000°N", screen);
            Assert.Contains("Longitude: 8.25000000°E", screen);
            // The height has no antenna height taken off it.
            Assert.Contains("Height: 412.500 m", screen);
            Assert.Matches(accuracy, screen);
            if (reportsBattery)
            {
                // Battery can arrive after the position, so it gets its own wait.
                Assert.Contains("Battery: 64 %", app.WaitFor(s => s.Contains("Battery: 64 %")));
            }
            else
            {
                // An NMEA receiver reports no battery, so the line is never shown.
                Assert.DoesNotContain("Battery", screen);
            }
        }

        [Fact]
        public void SettingsAreKeptAcrossARestartAndTheLogGoesToAnEmail()
        {
            // The folder outlives the first run, so the second run starts on the same data.
            string folder;
            using (var app = new AppRun())
            {
                folder = app.Folder;
                string screen = app.ConnectRover();
                screen = app.Do("item android:list " + Row(screen, "Real-time corrections"), "dialog SBAS");
                Assert.Contains("Real-time corrections | SBAS", screen);
                screen = app.Do("tap android:list[" + Row(screen, "Send log file") + "].dialog_Button");
                // The log goes out as a send intent with the log file attached.
                Assert.Matches("intent android.intent.action.SEND \\(message/rfc822\\) file://\\S+/FieldAppDroid.log", screen);
                Assert.Contains("HomeView", app.Do("back"));
            }

            using (var again = new AppRun(folder))
            {
                string screen = again.Do("up", "tap settings_option");
                // Settings are read back after the restart, so the screen is waited on.
                screen = again.WaitFor(s => s.Contains("Location service | Rover"));
                Assert.Contains("Real-time corrections | SBAS", screen);
            }
        }

        [Fact]
        public void LocationServiceOffersTheInternalGpsWhenBluetoothIsOff()
        {
            using var app = new AppRun(bluetooth: false);
            // Row 0 is the location service. Choosing it with Bluetooth off offers the device's
            // own location instead.
            string screen = app.Do("up", "tap settings_option", "item android:list 0");
            Assert.Contains("dialog \"Bluetooth is turned off\"", screen);
            Assert.Contains("Use internal location service", screen);
            screen = app.Do("dialog Yes");
            Assert.Contains("SettingsView", screen);
            Assert.Contains("Location service | Device location service", screen);
        }

        // A SiRF receiver is booted and switched to NMEA: its position and satellites are shown, and a point averaged
        // with it needs a SiRF receiver's 10 positions.
        [Fact]
        public void SiRFReceiverGivesPositionsAndItsPointsNeedMorePositions()
        {
            // Tree sets no required accuracy here, so only the number of positions limits the
            // point.
            string folder = Path.Combine(Path.GetTempPath(), "receivers-" + Guid.NewGuid().ToString("N"));
            string projects = Path.Combine(folder, "phone", "files", "Projects");
            var store = new FieldStore(projects);
            store.SaveProject(new Project { Id = "p1", Name = "Survey" });
            store.SaveFeatureType("p1", new FeatureType { Id = "tree", Name = "Tree", GeometryType = GeometryType.Point });
            File.WriteAllText(Path.Combine(projects, "current.txt"), "p1");
            using var app = new AppRun(folder, protocol: ReceiverProtocol.SiRF);
            app.ConnectRover();
            app.Do("up", "up", "tap gnss_status");
            string screen = app.WaitFor(s => s.Contains("Satellites: 9") && s.Contains("Latitude: 47"));
            Assert.Contains("Latitude: 47.50000000°N", screen);

            app.Do("back", "tap home_forms", "menu AddFeatureMenuItem", "item list 1", "item list 0", "tap CollectPointButton");
            // A point from a SiRF receiver needs 10 positions.
            Assert.Contains("of 10 positions", app.WaitFor(s => s.Contains("of 10 positions")));
        }

        [Fact]
        public void DeviceLocationServiceGivesThePhonesFixWhenChosenAndAtTheNextStart()
        {
            string folder;
            // The location is latitude, longitude, height, then horizontal accuracy. Only that
            // accuracy reaches the screen, so V shows "-".
            using (var app = new AppRun(location: "47.4,8.5,500,4.5"))
            {
                folder = app.Folder;
                string screen = app.OpenReceiverList();
                // Three ups lead from the receiver list back to home.
                app.Do("item android:list " + Row(screen, "Device location service"), "up", "up", "up", "tap gnss_status");
                screen = app.WaitFor(s => s.Contains("Latitude: 47.4"));
                Assert.Contains("GnssReceiver TextView \"Device location service\"", screen);
                Assert.Contains("Accuracy: H 4.50 m, V -", screen);
            }

            // Started again with the same folder, the device location service stays chosen.
            using (var again = new AppRun(folder, location: "47.4,8.5,500,4.5"))
            {
                again.Do("up", "tap gnss_status");
                Assert.Contains("Longitude: 8.50000000°E", again.WaitFor(s => s.Contains("Latitude: 47.4")));
            }
        }

        [Fact]
        public void AntennaHeightIsRefusedWhenInvalidAndUsedWhenSaved()
        {
            using var app = new AppRun();
            app.ConnectRover();
            app.Do("item android:list 1", "item android:list 0", "dialog External patch antenna");
            // Text that is not a number is refused when leaving.
            string screen = app.Do("type android:list[2].dialog_ValueField abc", "up");
            Assert.Contains("dialog \"Invalid antenna height\"", screen);
            Assert.Contains("AntennaSettingsView", app.Do("dialog OK"));

            screen = app.Do("type android:list[2].dialog_ValueField 1.25", "up");
            Assert.Contains("Antenna settings | XF, 1.25 m", screen);
            app.Do("up", "up", "tap gnss_status");
            // 412.5 − 1.25 = 411.25 m, so the antenna height is taken off the reported height.
            Assert.Contains("Height: 411.250 m", app.WaitFor(s => s.Contains("Height: 411.250 m")));
        }

        [Fact]
        public void RtxSubscriptionShowsWhatTheReceiverReports()
        {
            using var app = new AppRun(rtxStart: new DateTime(2026, 1, 1), rtxEnd: new DateTime(2027, 6, 30));
            string screen = app.ConnectRover();
            app.Do("item android:list " + Row(screen, "Correction service subscription"));
            screen = app.WaitFor(s => s.Contains("] Standard |"));
            // {0:d} formats both dates in the current culture's short date, the same way the
            // screen does.
            Assert.Contains(string.Format("] Standard | {0:d} to {1:d}", new DateTime(2026, 1, 1), new DateTime(2027, 6, 30)), screen);
            // Once a subscription is reported, the "none reported" text is gone.
            Assert.DoesNotContain("No RTX subscription reported", screen);
        }
    }
}
