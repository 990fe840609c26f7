using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// Drives the map page (Assets/LeafletMapShell.html) in the host's web view: hands it the
    /// forms, the position, the geometry being captured, the status icons and the view, as
    /// "javascript:" calls of the page's functions, and takes its "callback:" messages:
    /// callback:ready (the page has loaded), callback:featureClick?id=ID,
    /// callback:mapClick?lat=LAT&amp;lng=LNG and callback:markerDrag?lat=LAT&amp;lng=LNG. The page
    /// works in degrees, the app in radians: latitudes and longitudes are converted here, both ways.
    /// </summary>
    public class LeafletMap : IDisposable
    {
        private readonly IJavaScriptHost _host;
        private readonly MapModel _mapModel;
        private readonly GeometryCollector _geometryCollector;
        private readonly Dictionary<string, bool> _icons = new Dictionary<string, bool>();
        private int _marginTopControls;

        public LeafletMap(IJavaScriptHost host, MapModel mapModel)
        {
            _host = host;
            _mapModel = mapModel;
            // The capture is hooked up only outside View mode. In View mode the collector stays
            // null: SendCapture sends nothing, and Dispose neither unhooks it nor ends a capture.
            _geometryCollector = mapModel.Mode != MapMode.View ? ApplicationController.Instance.GeometryCollector : null;
            _host.Callback += host_Callback;
            _mapModel.FeaturesChanged += mapModel_FeaturesChanged;
            _mapModel.PositionStatusChanged += mapModel_PositionStatusChanged;
            _mapModel.ViewChanged += mapModel_ViewChanged;
            if (_geometryCollector != null)
            {
                _geometryCollector.GeometryChanged += geometryCollector_GeometryChanged;
                // A state change also resends the capture, because the draggable flag sent with it
                // depends on the state.
                _geometryCollector.StateChanged += geometryCollector_GeometryChanged;
            }
        }

        public void Dispose()
        {
            _host.Callback -= host_Callback;
            _mapModel.FeaturesChanged -= mapModel_FeaturesChanged;
            _mapModel.PositionStatusChanged -= mapModel_PositionStatusChanged;
            _mapModel.ViewChanged -= mapModel_ViewChanged;
            if (_geometryCollector != null)
            {
                _geometryCollector.GeometryChanged -= geometryCollector_GeometryChanged;
                _geometryCollector.StateChanged -= geometryCollector_GeometryChanged;
                // The capture is ended when the map goes away, and only in the modes that started
                // one.
                _mapModel.EndCapture();
            }
        }

        public bool TowerIcon
        {
            set { SetIcon("tower", value); }
        }

        public bool GnssStatusAlert
        {
            set { SetIcon("gnssAlert", value); }
        }

        public bool SatelliteIcon
        {
            set { SetIcon("satellite", value); }
        }

        public bool SatelliteIconDelta
        {
            set { SetIcon("satelliteDelta", value); }
        }

        public bool IconPanelVisible
        {
            set { SetIcon("panel", value); }
        }

        public bool GnssAccuracyAlert
        {
            set { SetIcon("accuracyAlert", value); }
        }

        public void SetGnssStatusControlInfo(double accuracyValue, string accuracyUnits)
        {
            // A NaN accuracy shows as "-". Invariant culture keeps '.' as the decimal mark, so 1.5
            // with "m" gives "1.50 m" on any device locale.
            string text = double.IsNaN(accuracyValue) ? "-" : string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", accuracyValue, accuracyUnits);
            Call("setAccuracyText", text);
        }

        /// <summary>
        /// Room (dp) kept at the top of the map for the bars over it.
        /// </summary>
        public void SetMarginTopControls(int marginTop)
        {
            // Kept so that OnMapWillAppear can send it again after the page reloads.
            _marginTopControls = marginTop;
            Call("setMarginTop", marginTop);
        }

        public void ZoomToExtents()
        {
            Call("zoomToExtents");
        }

        /// <summary>
        /// The map is (again) on the screen, or the page has just loaded: it gets everything.
        /// </summary>
        public void OnMapWillAppear()
        {
            SendView();
            Call("setMarginTop", _marginTopControls);
            SendFeatures();
            SendPosition();
            SendCapture();
            // The model is told only after the page has been sent all of its state.
            _mapModel.OnMapShown();
        }

        private void host_Callback(string url)
        {
            // The prefix is cut off by its length and is not checked, so the url must start with
            // "callback:".
            string message = url.Substring("callback:".Length);
            int query = message.IndexOf('?');
            string name = query < 0 ? message : message.Substring(0, query);
            var parameters = new Dictionary<string, string>();
            if (query >= 0)
            {
                foreach (string pair in message.Substring(query + 1).Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    // A pair with no '=', or with an empty name, is skipped. Values are
                    // percent-decoded, and a repeated name keeps its last value.
                    if (equals > 0)
                    {
                        parameters[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                    }
                }
            }
            // A missing parameter (KeyNotFoundException) or an unparsable id or number
            // (FormatException) is only logged; any other exception reaches the caller.
            try
            {
                switch (name)
                {
                    case "ready":
                        OnMapWillAppear();
                        break;
                    case "featureClick":
                        _mapModel.OnFeatureClick(Guid.Parse(parameters["id"]));
                        break;
                    case "mapClick":
                        _mapModel.OnMapClick(Radians(parameters["lat"]), Radians(parameters["lng"]));
                        break;
                    case "markerDrag":
                        _mapModel.OnMarkerDrag(Radians(parameters["lat"]), Radians(parameters["lng"]));
                        break;
                    default:
                        Log.Instance.ErrorFormat("Unknown map callback: {0}", url);
                        break;
                }
            }
            catch (Exception ex) when (ex is KeyNotFoundException || ex is FormatException)
            {
                Log.Instance.ErrorFormat("Bad map callback: {0} ({1})", url, ex.Message);
            }
        }

        private static double Radians(string degrees)
        {
            // The page always writes numbers with '.', so they are parsed with the invariant
            // culture, whatever the device's locale.
            return AngleConverter.ToRadians(double.Parse(degrees, NumberStyles.Float, CultureInfo.InvariantCulture), AngleUnits.Degrees);
        }

        /// <summary>
        /// Rounded to 1e-10° (about 0.01 mm), so that a tap at 47.6 comes back as 47.6, not 47.599999999999994.
        /// </summary>
        private static double Degrees(double radians)
        {
            return Math.Round(AngleConverter.FromRadians(radians, AngleUnits.Degrees), 10);
        }

        private void mapModel_FeaturesChanged(object sender, EventArgs e)
        {
            SendFeatures();
        }

        private void mapModel_PositionStatusChanged(object sender, EventArgs e)
        {
            SendPosition();
        }

        private void mapModel_ViewChanged(object sender, EventArgs e)
        {
            SendView();
        }

        private void geometryCollector_GeometryChanged(object sender, EventArgs e)
        {
            SendCapture();
        }

        private void SendView()
        {
            Call("setView", new
            {
                baseMap = _mapModel.BaseMap,
                margins = _mapModel.Margins,
                tolerance = _mapModel.MapClickTolerance,
                width = _mapModel.MapSize.Width,
                height = _mapModel.MapSize.Height
            });
        }

        /// <summary>
        /// The forms shown, in a capture mode only as a backdrop.
        /// </summary>
        private void SendFeatures()
        {
            string selected = _mapModel.SelectedFeatureId;
            // Forms with no vertices or no image data are left out. The color keeps only its low
            // 24 bits as six hex digits, so 0xFF00A0FF becomes "#00a0ff".
            var features = _mapModel.Features.Where(f => f.Feature.Geometry.Count > 0 && f.FeatureImageData != null).Select(f => new
            {
                id = f.Feature.Id,
                type = f.FeatureImageData.GeometryType.ToString(),
                coords = f.Feature.Geometry.Select(v => new[] { Degrees(v[0]), Degrees(v[1]) }).ToArray(),
                color = string.Format("#{0:x6}", f.FeatureImageData.Color & 0xffffff),
                label = f.Layer,
                selected = f.Feature.Id == selected
            }).ToArray();
            // The flag is true only in View mode; in the capture modes the forms are sent only as
            // a backdrop.
            Call("setFeatures", features, _mapModel.Mode == MapMode.View);
        }

        private void SendPosition()
        {
            var position = _mapModel.Position;
            if (position == null)
            {
                // Cast to object so that null travels as a single JSON null argument. A bare null
                // would bind to the params array itself and leave Call with no array.
                Call("setPosition", (object)null);
            }
            else
            {
                // A NaN accuracy is sent as null, since System.Text.Json by default throws on NaN.
                Call("setPosition", new { lat = Degrees(position.Latitude), lng = Degrees(position.Longitude), accuracy = double.IsNaN(position.HorizontalAccuracy) ? (double?)null : position.HorizontalAccuracy });
            }
        }

        /// <summary>
        /// The geometry being captured; its last vertex can be dragged while digitizing.
        /// </summary>
        private void SendCapture()
        {
            if (_geometryCollector == null)
            {
                return;
            }
            // The last argument is true only in the Digitized state.
            Call("setCapture", _geometryCollector.GeometryType.ToString(),
                _geometryCollector.Vertices.Select(v => new[] { Degrees(v[0]), Degrees(v[1]) }).ToArray(),
                _geometryCollector.State == GeometryCaptureState.Digitized);
        }

        private void SetIcon(string icon, bool visible)
        {
            bool shown;
            // Only a change is sent. The first value set for an icon is always sent.
            if (_icons.TryGetValue(icon, out shown) && shown == visible)
            {
                return;
            }
            _icons[icon] = visible;
            Call("setIcon", icon, visible);
        }

        /// <summary>
        /// Runs the page's function with the arguments as JSON.
        /// </summary>
        private void Call(string function, params object[] arguments)
        {
            // Each argument is serialized on its own and joined with commas, so Call("setIcon",
            // "tower", true) runs javascript:setIcon("tower",true).
            string args = string.Join(",", arguments.Select(a => JsonSerializer.Serialize(a)));
            _host.InvokeScript(string.Format("javascript:{0}({1})", function, args));
        }
    }
}
