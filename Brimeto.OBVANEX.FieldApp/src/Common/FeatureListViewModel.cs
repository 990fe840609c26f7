using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brimeto.MGISSDK.Positions;
using Data.Field;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    public enum FeatureSortOrder
    {
        Newest,
        Oldest,
        Type,
        Status,
        Distance
    }

    /// <summary>
    /// The current job's forms, searched, filtered and sorted. A selected form shows the distance
    /// and the direction to it, from the current position and the compass.
    /// </summary>
    public class FeatureListViewModel : ViewModelBaseEx
    {
        private static readonly Dictionary<FeatureSortOrder, string> Descriptions = new Dictionary<FeatureSortOrder, string>
        {
            { FeatureSortOrder.Newest, "Newest first" },
            { FeatureSortOrder.Oldest, "Oldest first" },
            { FeatureSortOrder.Type, "Form type" },
            { FeatureSortOrder.Status, "Status" },
            { FeatureSortOrder.Distance, "Distance" }
        };

        private readonly ObservableCollection<FeatureListItem> _featureList = new ObservableCollection<FeatureListItem>();
        private List<FeatureListItem> _allItems = new List<FeatureListItem>();
        private string _loadedJobKey;
        private string _searchString = string.Empty;
        private FeatureSortOrder _sortOrder = FeatureSortOrder.Newest;
        private FeatureListItem _selectedItem;
        private object _savedListState;
        private IPositionSource _positionSource;
        private GnssPosition _position;
        private float _heading = float.NaN;

        public FeatureListViewModel()
        {
            ScrollTargetIndex = -1;
            FilterOptions = new FilterOptions();
            SortOrders = Descriptions.Keys.ToList();
            EditSelectEntityCommand = new RelayCommand(() =>
            {
                // Corrupt forms are never opened for editing.
                if (SelectedItem != null && SelectedItem.FeatureStatus != FeatureStatus.Corrupt)
                    ApplicationController.Instance.EditFeature(SelectedItem.Feature);
            });
        }

        /// <summary>
        /// Read again from the store when another job is open.
        /// </summary>
        public ObservableCollection<FeatureListItem> FeatureList
        {
            get
            {
                // Comparing keys makes a change of project or job reload the list on the next
                // read.
                if (JobKey() != _loadedJobKey)
                    Refresh();
                return _featureList;
            }
        }

        public FeatureListItem SelectedItem
        {
            get { return _selectedItem; }
        }

        public bool IsItemSelected
        {
            get { return _selectedItem != null; }
        }

        public string CollectedFormsEmptyLabel
        {
            get { return "No forms collected in this task"; }
        }

        public bool SearchViewIsVisible
        {
            get { return _allItems.Count > 0; }
        }

        public string ShowingOfText
        {
            get { return string.Format("Showing {0} of {1}", _featureList.Count, _allItems.Count); }
        }

        public bool FilterTextIsVisible
        {
            get { return _featureList.Count != _allItems.Count; }
        }

        public bool NoFeatures
        {
            get { return _featureList.Count == 0; }
        }

        public RelayCommand EditSelectEntityCommand { get; private set; }

        public string NavigationDistanceText
        {
            get { return IsItemSelected ? _selectedItem.DistanceText : null; }
        }

        public bool ShowNavigation
        {
            get { return IsItemSelected && _selectedItem.Feature.Geometry.Count > 0; }
        }

        public bool NavigationInfoIsValid
        {
            get { return ShowNavigation && _position != null; }
        }

        /// <summary>
        /// Degrees to turn the arrow from the way the phone points to the form; NaN hides it.
        /// </summary>
        public float NavigationArrowRotation
        {
            get
            {
                if (!NavigationInfoIsValid || float.IsNaN(_heading))
                    return float.NaN;
                // Bearing and heading are both taken as radians. C# % keeps the sign of the
                // dividend, so adding 360 keeps the result in [0, 360) for differences above
                // -360°. Example: bearing 0.5, heading 1.0 gives -28.65°, then 331.35°.
                return (float)(((_selectedItem.Bearing - _heading) * 180 / Math.PI + 360) % 360);
            }
        }

        /// <summary>
        /// The list's scroll state, kept while the screen is away.
        /// </summary>
        public object SavedListState
        {
            get { return _savedListState; }
            set
            {
                _savedListState = value;
                RestoreListState = value != null;
            }
        }

        public bool RestoreListState { get; private set; }

        public int ScrollTargetIndex { get; set; }

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                // Null becomes empty so ApplyView can test Length; an empty string turns searching
                // off.
                _searchString = value ?? string.Empty;
                ApplyView();
            }
        }

        public FeatureSortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                _sortOrder = value;
                ApplyView();
            }
        }

        public List<FeatureSortOrder> SortOrders { get; private set; }

        public List<string> SortOrderDescriptions
        {
            get { return SortOrders.Select(GetDescriptionFromSortOrder).ToList(); }
        }

        public string GetDescriptionFromSortOrder(FeatureSortOrder sortOrder)
        {
            return Descriptions[sortOrder];
        }

        public FilterOptions FilterOptions { get; private set; }

        public void UpdateFilter(OptionGroupList options)
        {
            FilterOptions.ApplyOptions(options);
            ApplyView();
        }

        public void ToggleItemSelection(FeatureListItem item)
        {
            // Clearing first unsubscribes the old selection's position and compass handlers, so
            // StartNavigation never adds them twice. Toggling the selected item only deselects it.
            bool select = item != _selectedItem;
            ClearSelection();
            if (select)
            {
                // Must be set before StartNavigation, which updates this item's distance.
                _selectedItem = item;
                item.IsSelected = true;
                Redraw(item);
                ApplicationController.Instance.SelectedEntity = item.Feature;
                StartNavigation();
                RaiseSelectionChanged();
            }
        }

        public void ClearSelection()
        {
            if (_selectedItem == null)
                return;
            _selectedItem.IsSelected = false;
            Redraw(_selectedItem);
            _selectedItem = null;
            ApplicationController.Instance.SelectedEntity = null;
            StopNavigation();
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Reads the open job's forms again, keeping the search, filter, sort and selection; the
        /// list scrolls to the form last edited.
        /// </summary>
        public void Refresh()
        {
            // Set first so that reading FeatureList during this refresh, through the change
            // notifications it raises, does not start another refresh.
            _loadedJobKey = JobKey();
            // The id is taken before ClearSelection nulls the selection. The items are rebuilt
            // below, so the form is found again by id, not by reference.
            var selectedId = _selectedItem != null ? _selectedItem.Feature.Id : null;
            ClearSelection();
            _allItems = new List<FeatureListItem>();
            var dataManager = ApplicationController.Instance.DataManager;
            if (dataManager.CurrentProject != null && dataManager.CurrentJob != null)
            {
                var store = FieldStore.Local;
                var projectId = dataManager.CurrentProject.Id;
                var types = store.GetFeatureTypes(projectId).ToDictionary(t => t.Id);
                var files = store.FilesFolder(projectId);
                foreach (var feature in store.GetFeatures(projectId, dataManager.CurrentJob.Id))
                {
                    // Forms with no type id, or an id missing from the project's types, get a null
                    // type.
                    var type = feature.TypeId != null && types.ContainsKey(feature.TypeId) ? types[feature.TypeId] : null;
                    var item = new FeatureListItem(feature, type, files);
                    item.UpdateDistance(CurrentPosition());
                    _allItems.Add(item);
                }
                FilterOptions.SetTypes(types.Values.Select(t => t.Name));
            }
            // Saved scroll state from before the reload is not restored; ScrollTargetIndex below
            // decides where the list goes.
            RestoreListState = false;
            ApplyView();
            var edited = ApplicationController.Instance.CurrentFeature;
            var target = _featureList.FirstOrDefault(i => edited != null && i.Feature.Id == edited.Id);
            // -1 means no scroll target, also when the last edited form is filtered out.
            ScrollTargetIndex = target != null ? _featureList.IndexOf(target) : -1;
            var reselect = _featureList.FirstOrDefault(i => i.Feature.Id == selectedId);
            if (reselect != null)
                ToggleItemSelection(reselect);
        }

        private void ApplyView()
        {
            IEnumerable<FeatureListItem> items = _allItems.Where(FilterOptions.Shows);
            if (_searchString.Length > 0)
            {
                items = items.Where(i => new[] { i.Layer, i.Label1, i.Label2 }
                    .Any(text => text != null && text.IndexOf(_searchString, StringComparison.CurrentCultureIgnoreCase) >= 0));
            }
            switch (_sortOrder)
            {
                case FeatureSortOrder.Oldest:
                    items = items.OrderBy(i => i.Feature.Created);
                    break;
                case FeatureSortOrder.Type:
                    // Ties within a type or a status stay newest first.
                    items = items.OrderBy(i => i.Layer).ThenByDescending(i => i.Feature.Created);
                    break;
                case FeatureSortOrder.Status:
                    items = items.OrderBy(i => i.FeatureStatus).ThenByDescending(i => i.Feature.Created);
                    break;
                case FeatureSortOrder.Distance:
                    // A NaN distance maps to MaxValue so forms without a distance sort last. Left
                    // as NaN, the default comparer would put them first.
                    items = items.OrderBy(i => double.IsNaN(i.Distance) ? double.MaxValue : i.Distance);
                    break;
                default:
                    items = items.OrderByDescending(i => i.Feature.Created);
                    break;
            }
            var list = items.ToList();
            // A selected form that the filter or search hides is deselected, so a selection is
            // always in the shown list.
            if (_selectedItem != null && !list.Contains(_selectedItem))
                ClearSelection();
            _featureList.Clear();
            foreach (var item in list)
                _featureList.Add(item);
            RaisePropertyChanged(() => SearchViewIsVisible);
            RaisePropertyChanged(() => ShowingOfText);
            RaisePropertyChanged(() => FilterTextIsVisible);
            RaisePropertyChanged(() => NoFeatures);
        }

        /// <summary>
        /// Putting the row back in its place makes the list draw it again.
        /// </summary>
        private void Redraw(FeatureListItem item)
        {
            // Rows not in the shown list are left alone.
            int index = _featureList.IndexOf(item);
            if (index != -1)
                _featureList[index] = item;
        }

        private static string JobKey()
        {
            var dataManager = ApplicationController.Instance.DataManager;
            if (dataManager.CurrentProject == null || dataManager.CurrentJob == null)
                return null;
            // The project id is part of the key, so the same job id under another project counts
            // as another job.
            return dataManager.CurrentProject.Id + "/" + dataManager.CurrentJob.Id;
        }

        private static GnssPosition CurrentPosition()
        {
            var source = ApplicationController.Instance.PositionSource;
            return source != null && source.ReceivingPositions ? source.MostRecentPosition : null;
        }

        private void StartNavigation()
        {
            _position = CurrentPosition();
            _selectedItem.UpdateDistance(_position);
            // The source is kept so that StopNavigation unsubscribes from the same instance it
            // subscribed to.
            _positionSource = ApplicationController.Instance.PositionSource;
            if (_positionSource != null)
                _positionSource.NewPosition += PositionSource_NewPosition;
            var compass = Services.Get<ICompass>();
            compass.HeadingReceived += Compass_HeadingReceived;
            compass.StartListening();
        }

        private void StopNavigation()
        {
            if (_positionSource != null)
                _positionSource.NewPosition -= PositionSource_NewPosition;
            _positionSource = null;
            var compass = Services.Get<ICompass>();
            compass.HeadingReceived -= Compass_HeadingReceived;
            compass.StopListening();
        }

        private void PositionSource_NewPosition(GnssPosition position)
        {
            // Handlers run on the main thread. The selection may be gone by the time this runs,
            // hence the null check.
            Services.Get<Brimeto.MGISSDK.Utilities.IMainThreadInvoker>().BeginInvokeOnMainThread(() =>
            {
                if (_selectedItem == null)
                    return;
                _position = position;
                _selectedItem.UpdateDistance(position);
                RaiseSelectionChanged();
            });
        }

        private void Compass_HeadingReceived(float magneticHeading, float trueHeading)
        {
            // True heading is preferred; magnetic heading is used when true heading is NaN.
            _heading = float.IsNaN(trueHeading) ? magneticHeading : trueHeading;
            RaisePropertyChanged(() => NavigationArrowRotation);
        }

        private void RaiseSelectionChanged()
        {
            RaisePropertyChanged(() => IsItemSelected);
            RaisePropertyChanged(() => ShowNavigation);
            RaisePropertyChanged(() => NavigationInfoIsValid);
            RaisePropertyChanged(() => NavigationDistanceText);
            RaisePropertyChanged(() => NavigationArrowRotation);
        }
    }
}
