using System.ComponentModel;
using Data.Common.Feature;
using GalaSoft.MvvmLight.Command;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The map screen's view of the form list: the selected form's detail bar (symbol, type, labels,
    /// photo, distance and direction), the filter bar and Edit are the form list's.
    /// </summary>
    public class LeafletMapViewModel : ViewModelBaseEx
    {
        private readonly FeatureListViewModel _features;

        public LeafletMapViewModel()
        {
            // The form list's view model is shared through the locator, so selection, filter and
            // navigation here are the list's own state.
            _features = ViewModelLocator.Get<FeatureListViewModel>();
            _features.PropertyChanged += features_PropertyChanged;
        }

        public bool IsItemSelected
        {
            get { return _features.IsItemSelected; }
        }

        public bool ShowNavigation
        {
            get { return _features.ShowNavigation; }
        }

        public bool NavigationInfoIsValid
        {
            get { return _features.NavigationInfoIsValid; }
        }

        public string NavigationDistanceText
        {
            get { return _features.NavigationDistanceText; }
        }

        public float NavigationArrowRotation
        {
            get { return _features.NavigationArrowRotation; }
        }

        public bool FilterRatioHidden
        {
            get { return !_features.FilterTextIsVisible; }
        }

        public string FilterRatioString
        {
            get { return _features.ShowingOfText; }
        }

        public FeatureImageData FeatureImageData
        {
            // The selected-item properties give null, or false, while nothing is selected, so
            // SelectedItem is read only while IsItemSelected is true.
            get { return IsItemSelected ? _features.SelectedItem.FeatureImageData : null; }
        }

        public string Layer
        {
            get { return IsItemSelected ? _features.SelectedItem.Layer : null; }
        }

        public string Label1
        {
            get { return IsItemSelected ? _features.SelectedItem.Label1 : null; }
        }

        public string Label2
        {
            get { return IsItemSelected ? _features.SelectedItem.Label2 : null; }
        }

        public string ImageFilename
        {
            get { return IsItemSelected ? _features.SelectedItem.ImageFilename : null; }
        }

        public bool ShowThumbnail
        {
            get { return IsItemSelected && _features.SelectedItem.ShowThumbnail; }
        }

        public RelayCommand EditSelectEntityCommand
        {
            get { return _features.EditSelectEntityCommand; }
        }

        /// <summary>
        /// Passes the list's change notifications on under this class's property names. A name
        /// missing from the switch is not passed on, so each new pass-through property needs its
        /// own case.
        /// </summary>
        private void features_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // All the detail properties are raised here, and only when IsItemSelected changes.
                case "IsItemSelected":
                    RaisePropertyChanged(() => IsItemSelected);
                    RaisePropertyChanged(() => FeatureImageData);
                    RaisePropertyChanged(() => Layer);
                    RaisePropertyChanged(() => Label1);
                    RaisePropertyChanged(() => Label2);
                    RaisePropertyChanged(() => ImageFilename);
                    RaisePropertyChanged(() => ShowThumbnail);
                    break;
                case "ShowNavigation":
                    RaisePropertyChanged(() => ShowNavigation);
                    break;
                case "NavigationInfoIsValid":
                    RaisePropertyChanged(() => NavigationInfoIsValid);
                    break;
                case "NavigationDistanceText":
                    RaisePropertyChanged(() => NavigationDistanceText);
                    break;
                case "NavigationArrowRotation":
                    RaisePropertyChanged(() => NavigationArrowRotation);
                    break;
                // The flag is inverted on the way through, so its notification goes out under
                // FilterRatioHidden.
                case "FilterTextIsVisible":
                    RaisePropertyChanged(() => FilterRatioHidden);
                    break;
                case "ShowingOfText":
                    RaisePropertyChanged(() => FilterRatioString);
                    break;
            }
        }
    }
}
