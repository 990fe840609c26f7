using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;
using Data.Field.Feature;
using GalaSoft.MvvmLight.Views;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// The state of the map screens. Made once at start-up; the screens reach it through Instance.
    /// It shows the open job's forms as the form list has them (filtered, with its selection), the
    /// current position and, in a capture mode, the geometry the collector is capturing.
    /// </summary>
    public class MapModel
    {
        private IPositionSource _positionSource;
        private string _baseMap = "streets";

        public MapModel()
        {
            Instance = this;
            Mode = MapMode.View;
            MapTitle = TerraFlexStrings.Map;
            PositionStatus = new PositionStatus { NoPosition = true, NoRealTime = true, AccuracyValue = double.NaN, AccuracyUnits = "m" };
            Margins = new int[4];
            ApplicationController.Instance.PositionSourceChanged += (sender, e) => FollowPositionSource();
            FollowPositionSource();
        }

        public static MapModel Instance { get; private set; }

        public MapMode Mode { get; private set; }

        public string MapTitle { get; private set; }

        public event EventHandler PositionStatusChanged;

        /// <summary>
        /// A form tapped on the map; it is now the selected one.
        /// </summary>
        public event Action<MapFeature> FeatureClick;

        /// <summary>
        /// The selected form, shown again on the map.
        /// </summary>
        public event Action<Guid> FeatureSelect;

        public event Action FeaturesDeselected;

        /// <summary>
        /// The forms to show, or their filter, changed.
        /// </summary>
        public event EventHandler FeaturesChanged;

        /// <summary>
        /// The map's size, margins, click tolerance or base map changed.
        /// </summary>
        public event EventHandler ViewChanged;

        public PositionStatus PositionStatus { get; private set; }

        /// <summary>
        /// The last position (radians), or null.
        /// </summary>
        public GnssPosition Position { get; private set; }

        /// <summary>
        /// The form list's filter: the map shows the forms the list shows.
        /// </summary>
        public FilterOptions FilterOptions
        {
            get { return FeatureList.FilterOptions; }
        }

        public void UpdateFilter(OptionGroupList options)
        {
            FeatureList.UpdateFilter(options);
            OnFeaturesChanged();
        }

        /// <summary>
        /// The forms of the open job that the filter shows.
        /// </summary>
        public IList<FeatureListItem> Features
        {
            get { return FeatureList.FeatureList; }
        }

        /// <summary>
        /// The selected form's id, or null.
        /// </summary>
        public string SelectedFeatureId
        {
            get { return FeatureList.SelectedItem != null ? FeatureList.SelectedItem.Feature.Id : null; }
        }

        /// <summary>
        /// The page's name of the base map shown.
        /// </summary>
        public string BaseMap
        {
            get { return _baseMap; }
            set
            {
                _baseMap = value;
                OnViewChanged();
            }
        }

        /// <summary>
        /// Removes the positions captured so far.
        /// </summary>
        public void ClearGeometryCollection()
        {
            ApplicationController.Instance.GeometryCollector.Clear();
        }

        public Size MapSize
        {
            get { return _mapSize; }
            set
            {
                _mapSize = value;
                OnViewChanged();
            }
        }
        private Size _mapSize;

        /// <summary>
        /// Left, top, right and bottom margins in pixels kept clear when zooming to the forms.
        /// </summary>
        public int[] Margins { get; private set; }

        public void SetMapMargins(int left, int top, int right, int bottom)
        {
            Margins = new[] { left, top, right, bottom };
            OnViewChanged();
        }

        /// <summary>
        /// How far from a form, in pixels, a tap still hits it.
        /// </summary>
        public int MapClickTolerance
        {
            get { return _mapClickTolerance; }
            set
            {
                _mapClickTolerance = value;
                OnViewChanged();
            }
        }
        private int _mapClickTolerance;

        /// <summary>
        /// Opens the map of the open job's forms.
        /// </summary>
        public void ShowMap()
        {
            EndCapture();
            Services.Get<INavigationService>().NavigateTo("LeafletMapView");
        }

        /// <summary>
        /// Opens the capture map on the geometry of the form.
        /// </summary>
        public void StartCapture(CollectedFeature feature, FeatureType featureType)
        {
            var collector = ApplicationController.Instance.GeometryCollector;
            if (collector == null)
            {
                Services.Get<IAlertService>().Show(TerraFlexStrings.LocationStatus, "No position source");
                return;
            }
            switch (featureType.GeometryType)
            {
                case GeometryType.Point:
                    Mode = MapMode.Point;
                    break;
                case GeometryType.Line:
                    Mode = MapMode.Line;
                    break;
                default:
                    Mode = MapMode.Area;
                    break;
            }
            MapTitle = featureType.Name;
            collector.Begin(feature, featureType);
            Services.Get<INavigationService>().NavigateTo("LeafletMapCaptureView");
        }

        /// <summary>
        /// The capture map has closed: a map still open behind it is the view map again.
        /// </summary>
        public void EndCapture()
        {
            Mode = MapMode.View;
            MapTitle = TerraFlexStrings.Map;
        }

        /// <summary>
        /// The page's tap on a form: it becomes the selected form.
        /// </summary>
        public void OnFeatureClick(Guid featureId)
        {
            if (Mode != MapMode.View)
            {
                return;
            }
            var item = Features.FirstOrDefault(i => i.Feature.Id != null && Guid.Parse(i.Feature.Id) == featureId);
            if (item == null)
            {
                return;
            }
            if (!item.IsSelected)
            {
                FeatureList.ToggleItemSelection(item);
            }
            OnFeaturesChanged();
            if (FeatureClick != null)
            {
                FeatureClick(new MapFeature { FeatureId = featureId });
            }
        }

        /// <summary>
        /// The page's tap on the map away from the forms: a position while digitizing, otherwise
        /// the selection is cleared.
        /// </summary>
        public void OnMapClick(double latitude, double longitude)
        {
            if (Mode != MapMode.View)
            {
                ApplicationController.Instance.GeometryCollector.Digitize(latitude, longitude);
                return;
            }
            FeatureList.ClearSelection();
            OnFeaturesChanged();
            if (FeaturesDeselected != null)
            {
                FeaturesDeselected();
            }
        }

        /// <summary>
        /// The page's digitized marker dragged to another place.
        /// </summary>
        public void OnMarkerDrag(double latitude, double longitude)
        {
            if (Mode != MapMode.View)
            {
                ApplicationController.Instance.GeometryCollector.MoveDigitized(latitude, longitude);
            }
        }

        /// <summary>
        /// The map is shown again: the selection made in the form list shows on it.
        /// </summary>
        public void OnMapShown()
        {
            string selected = SelectedFeatureId;
            if (Mode == MapMode.View && selected != null && FeatureSelect != null)
            {
                FeatureSelect(Guid.Parse(selected));
            }
        }

        private FeatureListViewModel FeatureList
        {
            get { return ViewModelLocator.Get<FeatureListViewModel>(); }
        }

        private void FollowPositionSource()
        {
            if (_positionSource != null)
            {
                _positionSource.NewPosition -= positionSource_NewPosition;
                _positionSource.ReceivingPositionsChanged -= positionSource_ReceivingPositionsChanged;
            }
            _positionSource = ApplicationController.Instance.PositionSource;
            if (_positionSource != null)
            {
                _positionSource.NewPosition += positionSource_NewPosition;
                _positionSource.ReceivingPositionsChanged += positionSource_ReceivingPositionsChanged;
            }
            UpdatePositionStatus(_positionSource != null && _positionSource.ReceivingPositions ? _positionSource.MostRecentPosition : null);
        }

        private void positionSource_NewPosition(GnssPosition gnssPosition)
        {
            Services.Get<IMainThreadInvoker>().BeginInvokeOnMainThread(() => UpdatePositionStatus(gnssPosition));
        }

        private void positionSource_ReceivingPositionsChanged(bool receivingPositions)
        {
            if (!receivingPositions)
            {
                Services.Get<IMainThreadInvoker>().BeginInvokeOnMainThread(() => UpdatePositionStatus(null));
            }
        }

        private void UpdatePositionStatus(GnssPosition position)
        {
            Position = position;
            var source = _positionSource;
            double? required = null;
            var collector = ApplicationController.Instance.GeometryCollector;
            if (Mode != MapMode.View && collector != null)
            {
                required = collector.RequiredAccuracy;
            }
            PositionStatus = new PositionStatus
            {
                ProviderType = position != null ? position.ProviderType : ProviderType.GNSS,
                NoPosition = position == null,
                NoRealTime = position == null || !position.IsCorrected,
                RealTimeConfigured = source != null && source.SupportsRealTimeCorrections && !string.IsNullOrEmpty(SettingsManager.Instance.RealtimeSource),
                AccuracyIsBad = position != null && required.HasValue && position.HorizontalAccuracy > required.Value,
                AccuracyValue = position != null ? position.HorizontalAccuracy : double.NaN,
                AccuracyUnits = "m"
            };
            if (PositionStatusChanged != null)
            {
                PositionStatusChanged(this, EventArgs.Empty);
            }
        }

        private void OnFeaturesChanged()
        {
            if (FeaturesChanged != null)
            {
                FeaturesChanged(this, EventArgs.Empty);
            }
        }

        private void OnViewChanged()
        {
            if (ViewChanged != null)
            {
                ViewChanged(this, EventArgs.Empty);
            }
        }
    }
}
