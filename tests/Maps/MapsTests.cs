using System;
using System.IO;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.OBVANEX.FieldApp.Common;
using Data.Field;
using Data.Field.Feature;
using GnssDevices;
using HostRunner;
using SyncService;
using TerraFlex.Core.Features;
using Xunit;

namespace Tests.Maps
{
    /// <summary>
    /// Capture and the map, each from the start in the host runner: a project with point, line and area forms on the
    /// phone, signed in, and a receiver stand-in (NMEA, about 1 m accuracy) paired over Bluetooth and chosen as the
    /// location service.
    /// </summary>
    [Collection("Phone")]
    public class MapsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mapstests-" + Guid.NewGuid().ToString("N"));
        private readonly SyncServer _service;
        /// <summary>
        /// The receiver sits at 47.5, 8.5, height 400, with 9 satellites. The capture and map
        /// assertions expect these coordinates.
        /// </summary>
        private readonly ReceiverStandIn _receiver = new ReceiverStandIn(47.5, 8.5, 400, 9, ReceiverProtocol.DCOL);
        private readonly FieldStore _store;

        public MapsTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "service"));
            File.WriteAllText(Path.Combine(_folder, "service", "accounts.txt"), "surveyor\tsecret\n");
            _service = new SyncServer(Path.Combine(_folder, "service"));
            _service.Start();
            _receiver.Start();
            string projects = Path.Combine(_folder, "phone", "files", "Projects");
            _store = new FieldStore(projects);
            _store.SaveProject(new Project { Id = "p1", Name = "Survey" });
            // Tree requires 0.01 m, which the receiver's accuracy of about 2 m never meets, so a
            // point needs the override. Fence and Park set no required accuracy.
            Type("tree", "Tree", GeometryType.Point, 0.01);
            Type("fence", "Fence", GeometryType.Line, null);
            Type("park", "Park", GeometryType.Polygon, null);
            // current.txt makes p1 the project the phone opens.
            File.WriteAllText(Path.Combine(projects, "current.txt"), "p1");
        }

        public void Dispose()
        {
            _receiver.Dispose();
            _service.Dispose();
            Directory.Delete(_folder, true);
        }

        private void Type(string id, string name, GeometryType geometryType, double? requiredAccuracy)
        {
            // 0xff008000 is larger than int.MaxValue, so it only fits Color through an unchecked
            // cast, which gives a negative int.
            var type = new FeatureType { Id = id, Name = name, GeometryType = geometryType, Color = unchecked((int)0xff008000), RequiredAccuracy = requiredAccuracy };
            type.Fields.Add(new FieldDefinition { Name = "Name", Kind = FieldKind.Text });
            _store.SaveFeatureType("p1", type);
        }

        /// <summary>
        /// Signed in, with the receiver connected, on the home screen.
        /// </summary>
        private PhoneProcess StartPhone()
        {
            // Each Bluetooth device is name, address, then the host:port it connects to. Here that
            // is the receiver's TCP port.
            var phone = PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(_folder, "phone"), "FIELDAPP_SERVICE_URL=" + _service.Url,
                "ANDROID_BLUETOOTH_DEVICES=R10,00:11:22:33:44:55,127.0.0.1:" + _receiver.Port);
            phone.Do("type login_user surveyor");
            phone.Do("type login_password secret");
            phone.Do("tap login_button");
            phone.Do("up");
            phone.Do("tap settings_option");
            phone.Do("item list 0");
            phone.Do("dialog Yes");
            string screen = phone.Do("item list 1");
            // This polls for up to 30 × 500 ms = 15 s. If the receiver never connects, it does not
            // fail here; the later position assertions do.
            for (int i = 0; i < 30 && !screen.Contains("R10 | Connected"); i++)
            {
                screen = phone.Do("wait 500");
            }
            // Two backs return to the home screen.
            phone.Do("back");
            phone.Do("back");
            return phone;
        }

        /// <summary>
        /// A new form of the type (row of the type list), on the capture map.
        /// </summary>
        private static string Capture(PhoneProcess phone, int typeRow)
        {
            phone.Do("tap home_forms");
            phone.Do("menu AddFeatureMenuItem");
            // In the tests, row 1 gives Tree, 3 gives Fence and 5 gives Park.
            phone.Do("item list " + typeRow);
            return phone.Do("item list 0");
        }

        [Fact]
        public void PointIsAveragedFromPositionsMeetingTheRequiredAccuracyOrOverridden()
        {
            var phone = StartPhone();
            string screen = Capture(phone, 1);
            Assert.StartsWith("== LeafletMapCaptureView", screen);
            phone.Do("tap CollectPointButton");
            screen = phone.Do("wait 2000") + phone.Do("wait 500");      // the error blinks
            // The reported accuracy is 2.03 m against the required 0.01 m, so no position is
            // taken.
            Assert.Contains("InfoTextView TextView \"Accuracy 2.03 m is worse than the required 0.01 m\"", screen);
            // The point is still empty, and the last argument is false because nothing is being
            // digitized.
            Assert.Contains("setCapture(\"Point\",[],false)", screen);
            phone.Do("menu menu_override");
            // After the override, positions are taken whatever their accuracy, and they are
            // averaged into one vertex.
            screen = phone.Do("wait 4000");
            Assert.Contains("CollectPointButton ImageButton", screen);
            // \d* allows for digits the averaging adds after 47.5 and 8.5.
            Assert.Matches("setCapture\\(\"Point\",\\[\\[47.5\\d*,8.5\\d*\\]\\],false\\)", screen);
            screen = phone.Do("up");
            Assert.StartsWith("== FormView", screen);
            Assert.Contains("1 positions", screen);
        }

        [Fact]
        public void LineByTrackAreaByVerticesInvalidAreaRefusedAndBackRevertsToTheCheckpoint()
        {
            var phone = StartPhone();
            Capture(phone, 3);
            phone.Do("tap StartTrackButton");
            Assert.Contains("InfoTextView TextView \"Tracking: ", phone.Do("wait 2000"));
            string screen = phone.Do("tap EndStateButton");
            // The receiver does not move, so the track's first two vertices are the same position.
            Assert.Matches("setCapture\\(\"Line\",\\[\\[47.5,8.5\\],\\[47.5,8.5\\]", screen);
            Assert.StartsWith("== FormView", phone.Do("up"));
            phone.Do("back");
            phone.Do("back");

            Capture(phone, 5);
            phone.Do("tap CollectAreaVertexButton");
            // A collected vertex goes in without switching to digitizing, so the last argument
            // stays false.
            Assert.Contains("setCapture(\"Polygon\",[[47.5,8.5]],false)", phone.Do("wait 4000"));
            phone.Do("tap DigitizeAreaButton");
            screen = phone.Do("web webView callback:mapClick?lat=47.501&lng=8.5");
            // A map click while digitizing adds a vertex and sets the last argument to true.
            Assert.Contains("setCapture(\"Polygon\",[[47.5,8.5],[47.501,8.5]],true)", screen);
            Assert.Contains("-- toast \"Drag the marker to adjust the position\"", screen);
            screen = phone.Do("up");
            Assert.Contains("-- dialog \"Invalid geometry\"", screen);
            // Two vertices break the rule that an area needs at least three, so leaving is
            // refused.
            Assert.Contains("An area needs at least 3 positions; it has 2.", screen);
            phone.Do("dialog OK");
            Assert.Contains("Save the Area you are collecting before leaving?", phone.Do("back"));
            // "No" reverts to the checkpoint taken when capture began, which had no geometry.
            screen = phone.Do("dialog No");
            Assert.StartsWith("== FormView", screen);
            Assert.Contains("No position", screen);
        }

        [Fact]
        public void PointDigitizedOnTheMapAndDraggedIsTheFormsPosition()
        {
            var phone = StartPhone();
            Capture(phone, 1);
            phone.Do("tap DigitizePointButton");
            Assert.Contains("setCapture(\"Point\",[[47.6,8.6]],true)", phone.Do("web webView callback:mapClick?lat=47.6&lng=8.6"));
            Assert.Contains("setCapture(\"Point\",[[47.61,8.62]],true)", phone.Do("web webView callback:markerDrag?lat=47.61&lng=8.62"));
            // Ending the state keeps the dragged position and sets the last argument back to
            // false.
            Assert.Contains("setCapture(\"Point\",[[47.61,8.62]],false)", phone.Do("tap EndStateButton"));
            Assert.Contains("1 positions", phone.Do("up"));
        }

        [Fact]
        public void MapShowsTheFormsAndPositionDetailWithDistanceFilterZoomAndEdit()
        {
            // 0.0005° north of the receiver is 0.0005 × about 111 km per degree ≈ 56 m, the
            // distance expected below.
            string oak = Form("tree", FeatureStatus.Complete, "Oak", new[] { 47.5005, 8.5 });
            // Park is a draft, so the Draft filter below hides it, and "Showing 1 of 2" is the
            // result.
            Form("park", FeatureStatus.Draft, "Green", new[] { 47.5, 8.5 }, new[] { 47.501, 8.5 }, new[] { 47.501, 8.501 });
            var phone = StartPhone();
            string screen = phone.Do("tap home_map");
            Assert.StartsWith("== LeafletMapView", screen);
            // Vertices are stored in radians but reach the map in degrees.
            Assert.Contains("\"id\":\"" + oak + "\",\"type\":\"Point\",\"coords\":[[47.5005,8.5]]", screen);
            Assert.Contains("\"type\":\"Polygon\"", screen);
            Assert.Contains("setPosition({\"lat\":47.5,\"lng\":8.5,", screen);

            screen = phone.Do("web webView callback:featureClick?id=" + oak);
            Assert.Contains("gridViewLayer TextView \"Tree\"", screen);
            Assert.Contains("gridViewLabel TextView \"Oak\"", screen);
            Assert.Contains("distanceButton TextView \"56 m\"", screen);

            phone.Do("menu menu_filter");
            phone.Do("dialog Draft");
            screen = phone.Do("dialog OK");
            Assert.Contains("filterTextGroup TextView \"Showing 1 of 2\"", screen);
            Assert.DoesNotContain("\"type\":\"Polygon\"", screen);
            Assert.Contains("zoomToExtents()", phone.Do("menu menu_zoomToExtents"));
            Assert.StartsWith("== FormView \"Tree\"", phone.Do("tap editFeatureButton"));
        }

        [Fact]
        public void CollectorStartsFromTheFormsGeometryAndRefusesALineOfOneVertex()
        {
            var data = new DataManager();
            data.OpenJob(new Job());
            var collector = new GeometryCollector(data, new Tests.Capture.FedSource(), Path.GetTempPath());
            var feature = new CollectedFeature();
            // Vertices are latitude and longitude in radians, then height.
            feature.Geometry.Add(new[] { 0.829, 0.148, 400 });
            collector.Begin(feature, new FeatureType { GeometryType = GeometryType.Line });
            // Begin takes the checkpoint at the form's own geometry, so nothing has changed yet.
            Assert.False(collector.ChangedSinceLastCheckPoint);
            string message;
            Assert.False(collector.ValidateGeometry(out message));
            Assert.Equal("A line needs at least 2 positions; it has 1.", message);

            collector.StartDigitizing();
            collector.Digitize(0.830, 0.150);
            // A second vertex makes the line valid.
            Assert.True(collector.ValidateGeometry(out message));
            // Reverting goes back to the single vertex the form started with.
            collector.RevertToLastCheckPoint();
            Assert.Single(collector.Vertices);
            collector.Digitize(0.831, 0.152);                  // digitizing ended with the revert
            Assert.Single(collector.Vertices);
        }

        [Fact]
        public void FormListDistanceAndBearingAreFromPositionsInRadians()
        {
            var feature = new CollectedFeature();
            feature.Geometry.Add(new[] { 0.829, 0.14801, 400 });             // 1e-5 rad east of the position
            var item = new FeatureListItem(feature, null, null);
            item.UpdateDistance(new GnssPosition(0.829, 0.148));
            // 1e-5 rad of longitude at latitude 0.829 rad is about 6371000 × cos(0.829) × 1e-5 ≈
            // 43 m.
            Assert.Equal("43 m", item.DistanceText);
            // A point due east gives a bearing of π/2.
            Assert.Equal(Math.PI / 2, item.Bearing, 3);
        }

        private string Form(string typeId, FeatureStatus status, string name, params double[][] vertices)
        {
            // The forms go in the default job so that the map shows them.
            var feature = new CollectedFeature { Id = Guid.NewGuid().ToString(), ProjectId = "p1", JobId = FieldStore.DefaultJobId, TypeId = typeId, Status = status, Created = DateTime.UtcNow };
            feature.Values["Name"] = name;
            foreach (var vertex in vertices)
                feature.Geometry.Add(new[] { vertex[0] * Math.PI / 180, vertex[1] * Math.PI / 180, 400 });   // degrees to radians
            _store.SaveFeature(feature);
            return feature.Id;
        }
    }
}
