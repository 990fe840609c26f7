/*
 * Hosts a Leaflet map inside an Android WebView and connects it to the shared map model, the
 * geometry collector and a view model of type T. In OnActivityCreated the page is loaded, the
 * capture toolbar is created in capture mode, and handlers are subscribed to the MapModel and
 * collector events. Those handlers turn position status, feature selection and digitizing into
 * icon, layout and hint changes on the LeafletMap. A repeating 500 ms handler makes the status
 * icons flash. Leaving a capture map goes through Cancel, then the "leave" dialog, then OnSave or
 * DoCancel, which check, commit or roll back the collected geometry before navigating back.
 * OnDestroy undoes the subscriptions and stops the timer.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using Java.Lang;
using System;
using System.Drawing;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Maps;
using Brimeto.OBVANEX.Resources;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Application = Android.App.Application;
using ListView = Android.Widget.ListView;
using Toast = Android.Widget.Toast;
using View = Android.Views.View;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Whether this is a capture map or a plain viewing map is fixed in OnCreate from the MapModel
	/// mode. That choice decides which toolbar, menu items and collector hooks exist until
	/// OnDestroy.
	/// </summary>
	public class LeafletMapViewFragmentBase<T> : FragmentBase<T>, IJavaScriptHost, ILeafletMapViewFragment
		where T : LeafletMapViewModel
	{
		/// <summary>
		/// True while the feature detail strip should be visible. UpdateLayout reads it to set that
		/// strip's visibility and to push the map controls down below it.
		/// </summary>
		private bool _showingFeatureDetail;
		private LeafletMap _leafletMap;
		private bool _isCaptureMap;
		private GeometryCaptureToolbar _geometryCaptureBar;
		/// <summary>
		/// The collector is shared through ApplicationController rather than owned here, so
		/// OnDestroy only ends its state and unhooks from it.
		/// </summary>
		private readonly GeometryCollector _geometryCollector;
		/// <summary>
		/// The handler, runnable and toggling flag together make a self-reposting 500 ms loop,
		/// which runs until OnDestroy removes the callbacks.
		/// </summary>
		private Handler _flashHandler;
		private Runnable _flashRunnable;
		private bool _flashState;
		private IMenu _menu;
		private WebView _webView;
		/// <summary>
		/// Each field keeps the most recently shown dialog; a new one is built every time the menu
		/// item is picked.
		/// </summary>
		private AlertDialog _filterDialog;
        private AlertDialog _baseMapsDialog;

        /// <summary>
        /// Set to true by OnSave, DoCancel and the no-change path of Cancel, to signal that closing
        /// has been confirmed and need not wait for the dialog.
        /// </summary>
        public bool IsClosing
        {
            get;
            set;
        }

        /// <summary>
        /// The collector is taken in the constructor, so it is available before any lifecycle
        /// callback runs.
        /// </summary>
        public LeafletMapViewFragmentBase()
		{
			_geometryCollector = ApplicationController.Instance.GeometryCollector;
		}

        /// <summary>
        /// Captured from ApplicationController when the fragment instance is constructed.
        /// </summary>
        protected IPositionSource positionSource = ApplicationController.Instance.PositionSource;

        /// <summary>
        /// Hands the script string to the WebView's LoadUrl. Any exception is logged together with
        /// the script, and the exception is not passed on to the caller.
        /// </summary>
        public string InvokeScript(string script)
        {
            object scriptResult = null;
            try
            {
                _webView.LoadUrl(script);
            }
            catch (COMException ex)
            {
                Log.Instance.ErrorFormat("COMException Invoking Script: {0} Stack message: {1}", script, ex.Message);
            }
            catch (System.Exception ex)
            {
                Log.Instance.ErrorFormat("Execption Invoking Script: {0} Stack message: {1}", script, ex.Message);
            }

            if (scriptResult != null)
            {
                return scriptResult.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Every MapModel access in this class goes to the same singleton instance. That singleton
        /// outlives the fragment, which is why each subscription made here is removed in OnDestroy.
        /// </summary>
        private MapModel MapModel
        {
            get
            {
                return MapModel.Instance;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.MapView, container, false);
        }

        public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Without this call Android never calls OnCreateOptionsMenu or OnPrepareOptionsMenu
			// for this fragment.
			SetHasOptionsMenu(true);

			// Any mode other than View makes this a capture map, as for the activity. This decides the
			// toolbar, the digitize hint, the menu items and the accuracy override for the fragment's lifetime.
			_isCaptureMap = MapModel.Mode != MapMode.View;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			Log.Instance.Info("MapViewBase created");

			// InitMap must run first, because it creates _leafletMap, and UpdateLayout and the
			// status handlers call into _leafletMap.
			InitMap();

			if (_isCaptureMap)
			{
				_geometryCaptureBar = new GeometryCaptureToolbar(Activity);
				_geometryCaptureBar.Create();

				// Only capture maps listen for digitized points, to show the one-time drag hint.
				// OnDestroy removes this handler under the same condition.
				_geometryCollector.PointDigitized += geometryCollector_PointDigitized;
			}
			else
			{
				// A viewing map has no use for the notification area, so it is removed from the
				// layout entirely rather than left empty.
				var layout = View.FindViewById(Resource.Id.notificationLayout);
				layout.Visibility = ViewStates.Gone;
			}

			MapModel.PositionStatusChanged += MapModel_PositionStatusChanged;
			MapModel.FeatureClick += MapModel_FeatureClick;
			MapModel.FeatureSelect += MapModel_FeatureSelect;
			MapModel.FeaturesDeselected += MapModel_FeaturesDeselected;

			// This posts the first tick; each tick of FlashTimer_Tick then posts the next one.
			_flashRunnable = new Runnable(FlashTimer_Tick);
			_flashHandler = new Handler();
			_flashHandler.PostDelayed(_flashRunnable, 500);

			// this is to avoid source click passing through to map when it is burried
			// behind the features list fragment
			View featureDetailView = Activity.FindViewById(Resource.Id.featureDetail);
			featureDetailView.Clickable = false;

			// We limit display of the feature detail control to cases where we're not in a geometry capture state, and where 
			// there is a selected location when the fragment instance is (re-)created. 
			// When a feature is selected, MapModel_FeatureSelect will get called, so the state will be updated.
			_showingFeatureDetail = !_isCaptureMap && ApplicationController.Instance.SelectedEntity != null;
			UpdateLayout();

			View navigationButton = Activity.FindViewById<View>(Resource.Id.navigationButton);
			// The navigation button starts out almost transparent.
			navigationButton.Alpha = 0.2f;

			AddBindings();
		}

		/// <summary>
		/// Binds the feature detail strip, navigation readouts and filter text to view model
		/// properties. Each binding goes through AddBinding, and FilterRatioHidden and
		/// DistanceIsEnabled bind to this fragment's own properties, because changing them needs
		/// more than one view property. Here View is the inflated fragment layout.
		/// </summary>
		private void AddBindings()
		{
			var selectedFeatureToolbar = View.FindViewById(Resource.Id.selectedFeatureToolbar);
			var navigationDistance = View.FindViewById<TextView>(Resource.Id.featureDistance);
			var navigationArrow = View.FindViewById<NavigationArrowImageView>(Resource.Id.navigationArrow);
			var filterView = View.FindViewById<TextView>(Resource.Id.filterTextGroup);
			var featureView = View.FindViewById(Resource.Id.featureDetail);
			var featureSymbologyImageView = View.FindViewById<FeatureSymbologyImageView>(Resource.Id.gridViewImage);
			var layer = View.FindViewById<TextView>(Resource.Id.gridViewLayer);
			var label1 = View.FindViewById<TextView>(Resource.Id.gridViewLabel);
			var label2 = View.FindViewById<TextView>(Resource.Id.gridViewLabel2);
			var thumbnail = View.FindViewById<FeatureListImageView>(Resource.Id.gridViewThumbnail);
			var distance = View.FindViewById<TextView>(Resource.Id.distanceButton);

			featureView.Activated = true;

			// Visibility for the FeatureDetailView is one-way
			AddBinding(
				this.SetBinding(() => ViewModel.IsItemSelected, selectedFeatureToolbar, () => selectedFeatureToolbar.Visibility).ConvertSourceToTarget(
					Converters.BoolToVisibleOrGone));

			// NavigationDistanceText is bound three times: to this label, to the distance button's
			// text, and to the distance button's visibility.
			AddBinding(
				this.SetBinding(() => ViewModel.NavigationDistanceText, navigationDistance, () => navigationDistance.Text));

			AddBinding(
				this.SetBinding(() => ViewModel.ShowNavigation, navigationDistance, () => navigationDistance.Visibility)
					.ConvertSourceToTarget(Converters.BoolToVisibleOrGone));

			AddBinding(
				this.SetBinding(() => ViewModel.NavigationInfoIsValid, navigationDistance, () => navigationDistance.Activated));

			AddBinding(
				this.SetBinding(() => ViewModel.NavigationArrowRotation, navigationArrow, () => navigationArrow.ImageRotation));

			AddBinding(
				this.SetBinding(() => ViewModel.ShowNavigation, navigationArrow, () => navigationArrow.Visibility)
					.ConvertSourceToTarget(Converters.BoolToVisibleOrGone));

			AddBinding(
				this.SetBinding(() => ViewModel.FilterRatioHidden, () => FeatureRatioHidden));

			AddBinding(
				this.SetBinding(() => ViewModel.FilterRatioString, filterView, () => filterView.Text));

			AddBinding(
				this.SetBinding(() => ViewModel.FeatureImageData, featureSymbologyImageView, () => featureSymbologyImageView.FeatureImageData));

			AddBinding(
				this.SetBinding(() => ViewModel.Layer, layer, () => layer.Text));

			AddBinding(
				this.SetBinding(() => ViewModel.Label1, label1, () => label1.Text));

			AddBinding(
				this.SetBinding(() => ViewModel.Label2, label2, () => label2.Text));

			AddBinding(
				this.SetBinding(() => ViewModel.ImageFilename, thumbnail, () => thumbnail.ImageFilename));

			// Make thumbnail image visible/invisible when ShowThumbnail is set
			AddBinding(
				this.SetBinding(() => ViewModel.ShowThumbnail, thumbnail, () => thumbnail.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));

			// Set distanceButton text for FeatureSelected, when NavigationDistanceText is set
			AddBinding(
				this.SetBinding(() => ViewModel.NavigationDistanceText, distance, () => distance.Text));

			// Make distanceButton visible/invisible when NavigationDistanceText is set/cleared
			AddBinding(
				this.SetBinding(() => ViewModel.NavigationDistanceText, distance, () => distance.Visibility).ConvertSourceToTarget(Converters.TextToVisibility));

			// Sets the distance button's background, not its Enabled state.
			AddBinding(
				this.SetBinding(() => ViewModel.NavigationInfoIsValid, () => DistanceIsEnabled));

			// The edit button runs the view model's EditSelectEntityCommand for the selected
			// entity.
			BindViewClickToCommand(Resource.Id.editFeatureButton, ViewModel.EditSelectEntityCommand);
		}

        // Since DistanceIsEnabled needs several lines (to swap the distance button background), we make it a property instead of doing SettingsBinding
        bool _distanceIsEnabled;
        public bool DistanceIsEnabled
        {
            set
            {
                _distanceIsEnabled = value;
                // Picks the normal drawable when navigation info is valid and the disabled-looking
                // one otherwise; the button itself stays clickable.
                var resId = _distanceIsEnabled ? Resource.Drawable.ListItemButton : Resource.Drawable.ListItemButton_disabled;
                var navigationDistance = View.FindViewById<TextView>(Resource.Id.distanceButton);
                navigationDistance.SetBackgroundResource(resId);
            }
            get { return _distanceIsEnabled; }
        }
            


		/// <summary>
		/// Stores the selected feature's id in the detail view's Tag and shows the detail strip.
		/// FeatureClick does the same for a MapFeature.
		/// </summary>
		private void MapModel_FeatureSelect(Guid featureId)
		{
			View featureDetailView = Activity.FindViewById(Resource.Id.featureDetail);
			// View.Tag accepts only a Java object, so the Guid is wrapped in GuidObject.
			featureDetailView.Tag = new GuidObject { FeatureId = featureId };
			_showingFeatureDetail = true;
			UpdateLayout();
		}

		private void MapModel_FeatureClick(MapFeature feature)
		{
			View featureDetailView = Activity.FindViewById(Resource.Id.featureDetail);
			featureDetailView.Tag = new GuidObject
			{
				FeatureId = feature.FeatureId,
			};
			_showingFeatureDetail = true;
			UpdateLayout();
		}

		/// <summary>
		/// Hides the detail strip again and pulls the map controls back up.
		/// </summary>
		private void MapModel_FeaturesDeselected()
		{
			_showingFeatureDetail = false;
			UpdateLayout();
		}

		/// <summary>
		/// The setter is the target of the FilterRatioHidden binding. It toggles the filter bar
		/// between Gone and Visible, then re-lays out the controls so they clear the bar. The
		/// getter reads the state from the view itself.
		/// </summary>
		public bool FeatureRatioHidden
		{
			get
			{
				var featureRatio = Activity.FindViewById(Resource.Id.filterTextGroup);
				return featureRatio.Visibility == ViewStates.Gone;
			}
			set
			{
				var filterLayout = Activity.FindViewById(Resource.Id.filterTextGroup);
				filterLayout.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
				UpdateLayout();
			}
		}

		/// <summary>
		/// Works out how far below the top the map's own controls must sit: the detail toolbar
		/// height when the detail strip is showing, plus the filter bar height when it is visible.
		/// For example, if the toolbar converts to 48 dp and the filter bar to 32 dp, the value
		/// passed on is 80. With both hidden it is 0.
		/// </summary>
		private void UpdateLayout()
		{
			int marginTop = 0;

			var searchResultToolbar = Activity.FindViewById(Resource.Id.featureDetail);
			ViewStates visibility = _showingFeatureDetail ? ViewStates.Visible : ViewStates.Gone;
			// Visibility is written only when it actually changes.
			if (searchResultToolbar.Visibility != visibility)
			{
				searchResultToolbar.Visibility = visibility;
			}

			if (_showingFeatureDetail)
			{
				View toolbarView = View.FindViewById(Resource.Id.selectedFeatureToolbar);
				// This uses the height from the layout parameters rather than the measured height,
				// so it works even before the toolbar has been laid out.
				marginTop += Utility.ConvertPixelsToDp(toolbarView.LayoutParameters.Height);

			}
			var filterLayout = Activity.FindViewById(Resource.Id.filterTextGroup);
			if (filterLayout.Visibility == ViewStates.Visible)
			{
				marginTop += Utility.ConvertPixelsToDp(filterLayout.LayoutParameters.Height);
			}

			_leafletMap.SetMarginTopControls(marginTop);
		}

		public override void OnResume()
		{
			Log.Instance.Info("MapViewBase resumed");

			base.OnResume();

			// Tells the map page that it is about to appear again.
			_leafletMap.OnMapWillAppear();

			// The check applies only to the Android position source. The toast is shown only when
			// both GPS and network location are switched off; one enabled provider is enough to
			// skip it.
			if (ApplicationController.Instance.PositionSource is AndroidPositionSource)
			{
				var locationManager = ((LocationManager)Application.Context.GetSystemService("location"));
				bool isGpsLocationEnable = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
				bool isNetworkLocationEnable = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
				if (!isGpsLocationEnable && !isNetworkLocationEnable)
				{
					ShowToast(TerraFlexStrings.EnableGPS);
				}
			}
        }


		/// <summary>
		/// Runs the OnActivityCreated setup in reverse. Each MapModel and collector subscription is
		/// removed, so the long-lived singletons stop calling into a destroyed fragment, and the
		/// flash loop is stopped by removing its pending runnable.
		/// </summary>
		public override void OnDestroy()
		{
			Log.Instance.Info("MapViewBase destroyed");

			if (_isCaptureMap)
			{
				// The collector's state is ended before the capture toolbar is destroyed.
				_geometryCollector.EndState();
				_geometryCaptureBar.Destroy();

				_geometryCollector.PointDigitized -= geometryCollector_PointDigitized;
			}

			MapModel.PositionStatusChanged -= MapModel_PositionStatusChanged;
			MapModel.FeatureClick -= MapModel_FeatureClick;
			MapModel.FeaturesDeselected -= MapModel_FeaturesDeselected;
			MapModel.FeatureSelect -= MapModel_FeatureSelect;
			// _webView is cleared after the map is disposed, so nothing here touches the WebView
			// again.
			_leafletMap.Dispose();
			_webView = null;
			_flashHandler.RemoveCallbacks(_flashRunnable);
			base.OnDestroy();
            System.GC.Collect();
		}

		public override void OnPrepareOptionsMenu(IMenu menu)
		{
			// The accuracy override item appears only on a capture map, and only when the
			// collector currently allows overriding the required accuracy. This is evaluated each
			// time the menu is prepared.
			bool showAccuracyOverride = _isCaptureMap && _geometryCollector.AllowOverrideForRequiredAccuracy;
			IMenuItem ability = menu.FindItem(Resource.Id.menu_override);
			ability.SetVisible(showAccuracyOverride);

			base.OnPrepareOptionsMenu(menu);
		}

		public override void OnCreateOptionsMenu(IMenu menu, Android.Views.MenuInflater inflater)
		{
			// The actionbar will automatically be populated by the menu items inflated from this method
			inflater.Inflate(Resource.Menu.map_action_menu, menu);
			// SetMenuItemText and HideMenuItem work on this stored menu, so they can be used only
			// after this method has run.
			_menu = menu;

			SetMenuItemText(Resource.Id.menu_addForm, TerraFlexStrings.AddForm);
			SetMenuItemText(Resource.Id.menu_zoomToExtents, TerraFlexStrings.ZoomToExtents);
			SetMenuItemText(Resource.Id.menu_basemaps, TerraFlexStrings.BaseMaps);
			SetMenuItemText(Resource.Id.menu_override, TerraFlexStrings.OverrideRequiredAccuracy);
			SetMenuItemText(Resource.Id.menu_filter, TerraFlexStrings.FilterForms);

			// A capture map hides Add Form and Filter. A viewing map hides Clear Positions. The
			// Clear title is singular only for point geometry.
			if (_isCaptureMap)
			{
				HideMenuItem(Resource.Id.menu_addForm);
				HideMenuItem(Resource.Id.menu_filter);

				string clearPosition = _geometryCollector.GeometryType == GeometryType.Point ? TerraFlexStrings.ClearPosition : TerraFlexStrings.ClearPositions;
				SetMenuItemText(Resource.Id.menu_clearPositions, clearPosition);
			}
			else
			{
				HideMenuItem(Resource.Id.menu_clearPositions);
			}
		}

		private void SetMenuItemText(int menuId, string text)
		{
			_menu.FindItem(menuId).SetTitle(text);
		}

		private void HideMenuItem(int menuId)
		{
			_menu.FindItem(menuId).SetVisible(false);
		}

		/// <summary>
		/// Builds a dialog with a list of filter options. The same optionList object backs the
		/// adapter and the OK handler, so only OK passes the edited list to UpdateFilter; Cancel
		/// does nothing with it.
		/// </summary>
		private void ShowFilterDialog()
		{
			TextView title = (TextView)Activity.LayoutInflater.Inflate(Resource.Layout.OptionsDialogTitle, null);
			title.Text = TerraFlexStrings.Filter;
			AlertDialog.Builder builder = Utility.CreateAlertDialogBuilder(Activity);
			builder.SetCustomTitle(title);

			var options = new ListView(Activity);

			// Get options
			OptionGroupList optionList = MapModel.FilterOptions.GetOptions();
			options.Adapter = new OptionsAdapter(Activity, optionList);
			builder.SetView(options);
			builder.SetNegativeButton(TerraFlexStrings.Cancel, delegate {});
			builder.SetPositiveButton(TerraFlexStrings.Ok, delegate
			{
				MapModel.UpdateFilter(optionList);
			});

			_filterDialog = builder.Create();
			_filterDialog.SetCanceledOnTouchOutside(true);
			_filterDialog.Show();
		}

        /// <summary>
        /// Works like ShowFilterDialog, except that a fresh BaseMapOptions supplies the list and
        /// applies the choices on OK.
        /// </summary>
        private void ShowBaseMapsDialog()
        {
            TextView title = (TextView)Activity.LayoutInflater.Inflate(Resource.Layout.OptionsDialogTitle, null);
            title.Text = TerraFlexStrings.BaseMaps;
            AlertDialog.Builder builder = Utility.CreateAlertDialogBuilder(Activity);
            builder.SetCustomTitle(title);

            var options = new ListView(Activity);

            // Get options

            BaseMapOptions baseMapOptions = new BaseMapOptions();
            OptionGroupList optionList = baseMapOptions.GetOptions();
            options.Adapter = new OptionsAdapter(Activity, optionList);
            builder.SetView(options);
            builder.SetNegativeButton(TerraFlexStrings.Cancel, delegate { });
            builder.SetPositiveButton(TerraFlexStrings.Ok, delegate
            {
                baseMapOptions.ApplyOptions(optionList);
            });

            _baseMapsDialog = builder.Create();
            _baseMapsDialog.SetCanceledOnTouchOutside(true);
            _baseMapsDialog.Show();
        }

        /// <summary>
        /// Each handled item returns true so that the action is not handled again elsewhere.
        /// Unknown ids go to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.menu_addForm:
					ApplicationController.Instance.CreateNewFeature();
					return true;
				case Resource.Id.menu_zoomToExtents:
					_leafletMap.ZoomToExtents();
					return true;
				case Resource.Id.menu_clearPositions:
					MapModel.ClearGeometryCollection();
					return true;
                case Resource.Id.menu_basemaps:
                    ShowBaseMapsDialog();
                    return true;
                case Resource.Id.menu_override:
					_geometryCollector.OverrideRequiredAccuracy();
					return true;
				case Resource.Id.menu_filter:
					ShowFilterDialog();
					return true;
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// Only the "leave" dialog raised by Cancel is acted on here: Yes saves and closes, No
		/// rolls back and closes. Any other tag, such as "invalid", or any other button, is
		/// ignored.
		/// </summary>
		public void OnAlertDialogClick(string tag, DialogButtonType buttonType)
		{
			// handle out custom dialog first
			switch (tag)
			{
				case "leave":
					if (buttonType == DialogButtonType.Positive)
					{
						OnSave();
					}
					else if (buttonType == DialogButtonType.Negative)
					{
						DoCancel();
					}
					break;
			}
		}

		void webView_LayoutChange(object sender, View.LayoutChangeEventArgs e)
		{
			// Keeps MapModel.MapSize in step with the WebView's actual size after every layout
			// pass. The size read in InitMap is only the starting value.
			MapModel.MapSize = new Size(_webView.Width, _webView.Height);
		}

		/// <summary>
		/// Turns the current position status into icon and alert flags on the map. A tower icon
		/// means the position comes from a non-GNSS provider. With real-time corrections available,
		/// the delta icon replaces the plain satellite icon when real time is configured. Without
		/// real time, FlashTimer_Tick later alternates those two icons.
		/// </summary>
		private void MapModel_PositionStatusChanged(object sender, EventArgs e)
		{
			PositionStatus status = MapModel.PositionStatus;

			bool isDevicePosition = status.ProviderType == ProviderType.GNSS;
			_leafletMap.TowerIcon = !isDevicePosition;
			_leafletMap.GnssStatusAlert = status.NoPosition;
			_leafletMap.SetGnssStatusControlInfo(status.AccuracyValue, status.AccuracyUnits);

			if (!status.NoRealTime)
			{
				_leafletMap.SatelliteIconDelta = status.RealTimeConfigured;
				_leafletMap.SatelliteIcon = !status.RealTimeConfigured;
			}
			else
			{
				_leafletMap.SatelliteIcon = isDevicePosition;
			}

			// The icon panel is turned on the first time any status arrives and is never hidden
			// here.
			_leafletMap.IconPanelVisible = true;
			_leafletMap.GnssAccuracyAlert = status.AccuracyIsBad;
		}

		/// <summary>
		/// Shows the drag-to-adjust hint on the first digitized point only, then records in the
		/// settings that it has been shown.
		/// </summary>
		private void geometryCollector_PointDigitized(object sender, EventArgs e)
		{
			if (!SettingsManager.Instance.DigitizeHintShown)
			{
				SettingsManager.Instance.DigitizeHintShown = true;
				Toast.MakeText(Activity, TerraFlexStrings.DragMarkerToAdjust, ToastLength.Short).Show();
			}
		}

		/// <summary>
		/// Runs on the 500 ms loop. With no position, the GNSS alert blinks; with a position but no
		/// real time, the satellite and delta icons swap each tick. In any other state only the
		/// flag toggles. It reposts itself every time, so the loop continues until OnDestroy.
		/// </summary>
		private void FlashTimer_Tick()
		{
			_flashState = !_flashState;

			PositionStatus status = MapModel.PositionStatus;

			if (status.NoPosition)
			{
				_leafletMap.GnssStatusAlert = _flashState;
			}
			else if (status.NoRealTime)
			{
				_leafletMap.SatelliteIconDelta = _flashState;
				_leafletMap.SatelliteIcon = !_flashState;
			}

			_flashHandler.PostDelayed(_flashRunnable, 500);
		}

		/// <summary>
		/// Ends collection, then validates. Invalid geometry shows a message and the fragment stays
		/// open. Valid geometry becomes the new checkpoint, so later Cancel calls see no changes,
		/// before navigation back.
		/// </summary>
		public void OnSave()
		{
			_geometryCollector.EndState();

			string message;
			if (!_geometryCollector.ValidateGeometry(out message))
			{
				AlertDialogFragment.NewInstance().
					SetTitle(TerraFlexStrings.InvalidGeometry).
					SetMessage(message).
					SetNeutralButton(TerraFlexStrings.Ok).
					Show(Activity.FragmentManager, "invalid");

				return;
			}
			_geometryCollector.SetCheckPoint();

            //We need to tell the view controller to close.
            //This is because we can't let it close on its own
            //Since it waits for user input first.
            IsClosing = true;

			ViewNavigator.GoBack();
		}

		public bool Cancel()
		{
			// State is ended before the check, so ChangedSinceLastCheckPoint reflects everything
			// collected up to now.
			_geometryCollector.EndState();

			// we allow canceling collection if there are no changes to geometry after the
			// last checkpoint.  This prevents the old dialog from showing up when the user
			// didn't actually do anything and may have been accidentally left this fragment
			// without actually doing any collection
			if (!_geometryCollector.ChangedSinceLastCheckPoint)
			{
				IsClosing = true;
				return true;
			}

			// A mode outside Point, Line and Area leaves the type name empty in the message.
			string typeName = "";
			switch (MapModel.Mode)
			{
				case MapMode.Point:
					typeName = TerraFlexStrings.Point;
					break;
				case MapMode.Line:
					typeName = TerraFlexStrings.Line;
					break;
				case MapMode.Area:
					typeName = TerraFlexStrings.Area;
					break;
			}

			string leaveMessage = TerraFlexStrings.LeaveCollectMessageFormat(typeName);
			AlertDialogFragment.NewInstance().
				SetTitle(TerraFlexStrings.SaveCollect).
				SetMessage(leaveMessage).
                SetNegativeButton(TerraFlexStrings.No).
				SetPositiveButton(TerraFlexStrings.Yes).
				Show(Activity.FragmentManager, "leave");

			// Return false after recording the geometry - We need to 
			// view the dialog to decide if we should close or not.
			return false;
		}

		/// <summary>
		/// Reached from the No button of the "leave" dialog. Changes since the last checkpoint are
		/// undone before closing, so the collector returns to the last saved geometry.
		/// </summary>
		public void DoCancel()
		{
			if (_geometryCollector.ChangedSinceLastCheckPoint)
			{
				_geometryCollector.RevertToLastCheckPoint();
			}

			//Setting closing true is the only way to force
			//The view model. We need to wait and get confirmation
			//Before we can do the command, and in this case, it didn't let
			//Us do the close.
			IsClosing = true;
			ViewNavigator.GoBack();
		}

		protected void ShowAlert(string caption, string message)
		{
			AlertDialogFragment.ShowAlert(Activity, caption, message);
		}

		protected void ShowError(string errorMessage)
		{
			AlertDialogFragment.ShowAlert(Activity, TerraFlexStrings.Error, errorMessage);
		}

		protected void ShowToast(string message)
		{
			Toast.MakeText(Activity, message, ToastLength.Short).Show();
		}

		/// <summary>
		/// Configures the WebView with JavaScript, geolocation, app cache and the two custom
		/// clients, then loads the bundled Leaflet shell page and wraps it in a LeafletMap. The
		/// margins of 60, 100, 60 and 60 dp and the 16 dp click tolerance are converted to pixels
		/// before being stored on MapModel.
		/// </summary>
		private void InitMap()
		{
			_webView = View.FindViewById<WebView>(Resource.Id.webView);
			// Subscribed before the page loads, so every later resize updates MapSize.
			_webView.LayoutChange += webView_LayoutChange;
			_webView.Settings.JavaScriptCanOpenWindowsAutomatically = true;
			_webView.Settings.BuiltInZoomControls = true;
			_webView.SetWebViewClient(new GeoWebViewClient(this));
			_webView.SetWebChromeClient(new GeoWebChromeClient());
			_webView.Settings.JavaScriptEnabled = true;
			_webView.Settings.SetGeolocationEnabled(true);
			_webView.Settings.SetAppCacheEnabled(true);
			_webView.LoadUrl("file:///android_asset/LeafletMapShell.html");

			_leafletMap = new LeafletMap(this, MapModel);

			int marginLeft = Utility.ConvertDpToPixels(60);
			int marginTop = Utility.ConvertDpToPixels(100);
			int marginRight = Utility.ConvertDpToPixels(60);
			int marginBottom = Utility.ConvertDpToPixels(60);
			MapModel.SetMapMargins(marginLeft, marginTop, marginRight, marginBottom);
			MapModel.MapClickTolerance = Utility.ConvertDpToPixels(16);
			MapModel.MapSize = new Size(_webView.Width, _webView.Height);
		}

		#region IJavaScriptHost implementation

		public event JavaScriptCallbackEventHandler Callback;

		/// <summary>
		/// Intercepts page navigations whose URL starts with "callback:" and raises Callback with
		/// the URL as received, prefix included. It returns true even when there are no
		/// subscribers, so the WebView never tries to open such a URL. Any other URL returns false
		/// and loads normally.
		/// </summary>
		public bool ShouldOverrideUrlLoading(string url)
		{
			if (url.StartsWith("callback:"))
			{
				// Call the Callbackevent handler with what is after "callback:" in the url
				if (Callback != null)
				{
					Callback(url);
				}
				return true;
			}
			return false;
		} 

		#endregion

		/// <summary>
		/// Wrapper that lets a Guid be stored in View.Tag, which accepts only Java objects.
		/// </summary>
		class GuidObject : Java.Lang.Object
		{
			public Guid FeatureId { get; set; }
		}

		/// <summary>
		/// Routes URL loading through the fragment first, so "callback:" messages from the page
		/// reach IJavaScriptHost.Callback. Load errors are only logged.
		/// </summary>
		public class GeoWebViewClient : WebViewClient
		{
			private ILeafletMapViewFragment _mapViewFragment;

			public GeoWebViewClient(ILeafletMapViewFragment mapViewFragment)
			{
				_mapViewFragment = mapViewFragment;
			}

			public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
			{
				base.OnReceivedError(view, errorCode, description, failingUrl);

				Log.Instance.Debug("GeoWebChromeClient:" + errorCode + " description:" + description + " URL:" + failingUrl);

			}

			public override bool ShouldOverrideUrlLoading(WebView view, string url)
			{
				if (_mapViewFragment.ShouldOverrideUrlLoading(url))
				{
					return true;
				}

				return base.ShouldOverrideUrlLoading(view, url);
			}
		}
		/// <summary>
		/// Grants geolocation to every origin that asks. The last argument, false, means the grant
		/// is not remembered, so each request goes through this method again.
		/// </summary>
		public class GeoWebChromeClient : WebChromeClient
		{
			public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
			{
				// Always grant permission
				callback.Invoke(origin, true, false);
			}
		}

		/// <summary>
		/// A WebView that, on each touch down, scrolls one pixel down and straight back to force a
		/// redraw. The touch is then handled as usual.
		/// </summary>
		public class GeoWebView : WebView
		{
			public GeoWebView(Context context)
				: base(context)
			{
			}

			public override bool OnTouchEvent(MotionEvent e)
			{
				// Ok this is a slightly odd little work around.
				// We need to demand information on every touch event
				// so that the webView will correctly display rendered
				// (ie 3d) objects if and when they become visible.

				// 3D objects can become visible when they are positioned
				// behind other map objects and the topmost map object is
				// transparent or translucent, or if the topmost map object
				// is removed from the display.

				if (e.Action == MotionEventActions.Down)
				{
					int origPosition = ScrollY;
					ScrollTo(ScrollX, ScrollY + 1);
					ScrollTo(ScrollX, origPosition);
				}

				return base.OnTouchEvent(e);
			}
		}
	}
}
