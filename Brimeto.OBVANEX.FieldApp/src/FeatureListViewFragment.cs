/*
 * Shows the view model's features as a scrollable, searchable list, with sort and filter dialogs
 * opened from the options menu. OnActivityCreated does the setup: it wires the adapter, the click
 * and scroll listeners, the search box events, and data bindings that show or hide the toolbar,
 * the empty text and the navigation views from view model properties. Search text goes to the view
 * model on every change, and tapping a row toggles that item's selection there. On pause the
 * list's scroll state is stored in the view model. On resume it is either restored or replaced by
 * a one-time scroll to a target index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using GalaSoft.MvvmLight.Helpers;

using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brimeto.OBVANEX.FieldApp
{
  public class FeatureListViewFragment : FragmentBase<FeatureListViewModel>, AbsListView.IOnScrollListener, AdapterView.IOnItemClickListener
  {
    private ListView _listView;
    private SearchView _searchView;
    private AlertDialog _filterDialog;
    /// <summary>
    /// Option list given to the filter dialog's adapter; this same instance is passed to
    /// UpdateFilter on OK, so choices made in the dialog reach the view model through it.
    /// </summary>
    private OptionGroupList _filterDescriptions;

    public override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      // Without this the fragment gets no OnCreateOptionsMenu or OnOptionsItemSelected calls, so
      // the sort, filter and add items would not appear.
      SetHasOptionsMenu(true);
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      // attachToRoot is false because the fragment manager adds the returned view to the container
      // itself.
      View view = inflater.Inflate(Resource.Layout.FeatureListView, container, false);
      return view;
    }

    public override void OnActivityCreated(Bundle savedInstanceState)
    {
      base.OnActivityCreated(savedInstanceState);

      Log.Instance.Info("FeatureListView created");
      // Looks up the platform list id, so the layout's ListView must use Android.Resource.Id.List.
      _listView = View.FindViewById<ListView>(Android.Resource.Id.List);
      // The adapter wraps the view model's ObservableCollection itself, so search, sort and filter
      // changes to FeatureList reach the list without replacing the adapter.
      _listView.Adapter = new FeatureListAdapter(Activity, ViewModel.FeatureList);
      _listView.FastScrollEnabled = true;
      _listView.OnItemClickListener = this;
      _listView.SetOnScrollListener(this);

      _searchView = View.FindViewById<SearchView>(Resource.Id.SearchView);
      // The view model keeps the search while the screen is away; the box shows what filters.
      _searchView.SetQuery(ViewModel.SearchString, false);
      // Handlers are attached after SetQuery, so putting back the stored text does not trigger
      // QueryTextChanged and write the same text back.
      _searchView.QueryTextChange += QueryTextChanged;
      _searchView.QueryTextSubmit += QueryTextSubmitted;
      SetTextViewText(Resource.Id.EmptyText, ViewModel.CollectedFormsEmptyLabel);

      // Must run after _searchView is assigned, because the first binding targets it.
      AddBindings();
    }

    #region Bindings

    private void AddBindings()
    {
      var filterText = View.FindViewById<TextView>(Resource.Id.FilterTextView);
      var emptyListTextView = View.FindViewById<TextView>(Resource.Id.EmptyText);
      var selectedFeatureToolbar = View.FindViewById(Resource.Id.SelectedItemToolbar);
      var navigationDistance = View.FindViewById<TextView>(Resource.Id.NavigationDistanceLabel);
      var navigationArrow = View.FindViewById<NavigationArrowImageView>(Resource.Id.NavigationArrowImage);

      // Each binding runs from view model to view; boolean properties go through
      // BoolToVisibleOrGone, so false removes the view from layout instead of leaving a blank gap.
      AddBinding(this.SetBinding(() => ViewModel.SearchViewIsVisible, _searchView, () => _searchView.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
      AddBinding(this.SetBinding(() => ViewModel.ShowingOfText, filterText, () => filterText.Text));
      AddBinding(this.SetBinding(() => ViewModel.FilterTextIsVisible, filterText, () => filterText.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
      AddBinding(this.SetBinding(() => ViewModel.NoFeatures, emptyListTextView, () => emptyListTextView.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
      AddBinding(this.SetBinding(() => ViewModel.IsItemSelected, selectedFeatureToolbar, () => selectedFeatureToolbar.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
      // Tapping the navigation area runs EditSelectEntityCommand.
      BindViewClickToCommand(Resource.Id.NavigationLayout, ViewModel.EditSelectEntityCommand);
      AddBinding(this.SetBinding(() => ViewModel.NavigationDistanceText, navigationDistance, () => navigationDistance.Text));
      AddBinding(this.SetBinding(() => ViewModel.ShowNavigation, navigationDistance, () => navigationDistance.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
      // Validity is carried by Activated rather than visibility, so the label stays shown whenever
      // ShowNavigation is true.
      AddBinding(this.SetBinding(() => ViewModel.NavigationInfoIsValid, navigationDistance, () => navigationDistance.Activated));
      AddBinding(this.SetBinding(() => ViewModel.NavigationArrowRotation, navigationArrow, () => navigationArrow.ImageRotation));
      AddBinding(this.SetBinding(() => ViewModel.ShowNavigation, navigationArrow, () => navigationArrow.Visibility).ConvertSourceToTarget(Converters.BoolToVisibleOrGone));
    }

    #endregion

    void emptySpace_Click(object sender, EventArgs e)
    {
      ViewModel.ClearSelection();
    }

    public void Searched(object sender, EventArgs args)
    {
      HideKeyboard();
    }

    public override void OnPause()
    {
      base.OnPause();

      // Stores the list's scroll state in the view model so it outlives this view.
      ViewModel.SavedListState = _listView.OnSaveInstanceState();
    }

    public override void OnResume()
    {
      base.OnResume();
      HideKeyboard();
      // Redraws the rows so that changes made while paused, such as selection or distance, are
      // shown.
      _listView.InvalidateViews();
      // RestoreListState chooses between going back to the saved position and scrolling to
      // ScrollTargetIndex; the as-cast gives null if the saved state is not parcelable.
      if (ViewModel.RestoreListState)
        _listView.OnRestoreInstanceState(ViewModel.SavedListState as IParcelable);
      else
        ScrollToTargetIndex();
    }

    private void QueryTextChanged(object sender, SearchView.QueryTextChangeEventArgs args)
    {
      // Every change, including clearing the box, goes to SearchString; the view model filters
      // FeatureList from it.
      ViewModel.SearchString = args.NewText;
    }

    private void QueryTextSubmitted(object sender, SearchView.QueryTextSubmitEventArgs args)
    {
      HideKeyboard();
    }

    public void HideKeyboard()
    {
      // Focus is cleared first so the search box does not pull the keyboard back up.
      _searchView.ClearFocus();
      var keyboard = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
      keyboard.HideSoftInputFromWindow(_searchView.WindowToken, 0);
    }

    private void ListClicked(object sender, DialogClickEventArgs args)
    {
      var dlg = (AlertDialog)sender;
      dlg.Dismiss();
      // args.Which indexes the shown descriptions, so SortOrderDescriptions and SortOrders must
      // keep the same order; tapping the third entry picks SortOrders[2].
      ViewModel.SortOrder = ViewModel.SortOrders[args.Which];

      // Post waits until the list has laid out the new order. The selected item is kept in view,
      // otherwise the list goes to the top; IndexOf gives -1 if the selection is not in the list.
      if (ViewModel.IsItemSelected)
        _listView.Post(() => _listView.SetSelection(ViewModel.FeatureList.IndexOf(ViewModel.SelectedItem)));
      else
        _listView.Post(() => _listView.SetSelectionFromTop(0, 0));
    }

    private void ShowSortDialog()
    {
      HideKeyboard();
      List<String> listItems = ViewModel.SortOrderDescriptions;
      var builder = Utility.CreateAlertDialogBuilder(Activity);
      _searchView.ClearFocus();

      builder.SetTitle(TerraFlexStrings.SortBy);
      // Gives -1 when the current order's description is not found, which leaves no entry checked.
      var selected = listItems.IndexOf(ViewModel.GetDescriptionFromSortOrder(ViewModel.SortOrder));
      // A tap both chooses and closes the dialog through ListClicked, so the dialog needs no OK
      // button.
      builder.SetSingleChoiceItems(listItems.ToArray(), selected, ListClicked);
      var dialog = builder.Create();
      dialog.SetCanceledOnTouchOutside(true);
      dialog.Show();
    }

    private void ShowFilterDialog()
    {
      HideKeyboard();

      //dialog title
      var titleView = (TextView)(Activity.LayoutInflater.Inflate(Resource.Layout.ViewTextView, null));
      titleView.Text = TerraFlexStrings.Filter;

      //dialog building
      var builder = Utility.CreateAlertDialogBuilder(Activity);
      builder.SetCustomTitle(titleView);
      var listView = new ListView(Activity);
      // A new option list is taken each time the dialog opens, so Cancel throws away any edits
      // simply by not calling UpdateFilter.
      _filterDescriptions = ViewModel.FilterOptions.GetOptions();
      listView.Adapter = new OptionsAdapter(Activity, _filterDescriptions);
      builder.SetView(listView);
      builder.SetNegativeButton(TerraFlexStrings.Cancel, FilterViewButtonHandler);
      builder.SetPositiveButton(TerraFlexStrings.Ok, FilterViewButtonHandler);

      //show and finish dialog
      _filterDialog = builder.Create();
      _filterDialog.SetCanceledOnTouchOutside(true);
      _filterDialog.Show();
    }

    private void FilterViewButtonHandler(object sender, DialogClickEventArgs e)
    {
      // Both buttons share this handler; only the positive button applies the filter.
      if (e.Which == (int)DialogButtonType.Positive)
        ViewModel.UpdateFilter(_filterDescriptions);
    }

    private void ScrollToTargetIndex()
    {
      // -1 means there is no target. It is reset after scrolling so each target is scrolled to
      // once; the scroll puts the row at the top and lasts 100 ms.
      if (ViewModel.ScrollTargetIndex != -1)
      {
        _listView.SmoothScrollToPositionFromTop(ViewModel.ScrollTargetIndex, 0, 100);
        ViewModel.ScrollTargetIndex = -1;
      }
    }

    #region Options Menu
    /// <summary>
    /// Titles are set in code from TerraFlexStrings, replacing whatever the menu resource defines.
    /// </summary>
    public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
    {
      inflater.Inflate(Resource.Menu.CollectionViewMenu, menu);
      var curItem = menu.FindItem(Resource.Id.SortFeaturesListMenuItem);
      curItem.SetTitle(TerraFlexStrings.SortForms);
      curItem = menu.FindItem(Resource.Id.FilterFeaturesListMenuItem);
      curItem.SetTitle(TerraFlexStrings.FilterForms);
      curItem = menu.FindItem(Resource.Id.AddFeatureMenuItem);
      curItem.SetTitle(TerraFlexStrings.AddForm);
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      switch (item.ItemId)
      {
        case Resource.Id.AddFeatureMenuItem:
          ApplicationController.Instance.CreateNewFeature();
          return true;
        case Resource.Id.SortFeaturesListMenuItem:
          ShowSortDialog();
          return true;
        case Resource.Id.FilterFeaturesListMenuItem:
          ShowFilterDialog();
          return true;
        default:
          return base.OnOptionsItemSelected(item);
      }
    }
    #endregion

    #region List View handling

    public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
    {
      // While the first row is visible, alpha grows from 0 to 0.2 as it scrolls off. For example,
      // a 100 px row moved up 50 px has GetY -50, which gives 50/100*0.2 = 0.1. Beyond the first
      // row alpha stays at 0.2.
      var menuBackground = Activity.FindViewById<View>(Resource.Id.MenuViewBackground);
      float menuAlpha = 0.2f;
      if (firstVisibleItem == 0)
      {
        var firstChild = view.GetChildAt(0);
        if (firstChild != null)
          menuAlpha = -1 * firstChild.GetY() / firstChild.Height * menuAlpha;
      }

      menuBackground.Alpha = menuAlpha;
    }

    /// <summary>
    /// Left empty; the scroll listener interface requires it, and only OnScroll is used.
    /// </summary>
    public void OnScrollStateChanged(AbsListView view, [GeneratedEnum] ScrollState scrollState)
    {
    }

    public void OnItemClick(AdapterView parent, View view, int position, long id)
    {
      // position indexes FeatureList directly, which matches because the adapter is built on that
      // same collection with no header rows added here.
      ViewModel.ToggleItemSelection(ViewModel.FeatureList[position]);
    }

    /// <summary>
    /// Uses one row layout for every position; PrepareView fills each row from its FeatureListItem.
    /// </summary>
    private class FeatureListAdapter : ObservableCollectionAdapter<FeatureListItem>
    {
      public FeatureListAdapter(Activity context, ObservableCollection<FeatureListItem> items)
        : base(context, items)
      {
      }

      protected override int GetResourceId(int position)
      {
        return Resource.Layout.FeatureListRow;
      }

      protected override void PrepareView(int position, FeatureListItem item, View view)
      {
        // Activated marks the selected row so its background can show the selection.
        view.Activated = item.IsSelected;
        FeatureSymbologyImageView symbolImageView = view.FindViewById<FeatureSymbologyImageView>(Resource.Id.FeatureSymbolImageView);
        symbolImageView.FeatureImageData = item.FeatureImageData;

        ImageView statusView = view.FindViewById<ImageView>(Resource.Id.FeatureStatusImageView);
        statusView.SetImageResource(GetStatusImage(item.FeatureStatus));

        TextView layerView = view.FindViewById<TextView>(Resource.Id.LayerLabel);
        layerView.Text = item.Layer;

        TextView label1View = view.FindViewById<TextView>(Resource.Id.Label1);
        label1View.Text = item.Label1;

        TextView label2View = view.FindViewById<TextView>(Resource.Id.Label2);
        label2View.Text = item.Label2;

        FeatureListImageView image = view.FindViewById<FeatureListImageView>(Resource.Id.ListImageView);
        image.ImageFilename = item.ImageFilename;
        // The thumbnail collapses when hidden, while the distance below only goes Invisible so the
        // row keeps its layout.
        image.Visibility = item.ShowThumbnail ? ViewStates.Visible : ViewStates.Gone;

        TextView distanceView = view.FindViewById<TextView>(Resource.Id.Distance);
        distanceView.Text = item.DistanceText;
        distanceView.Visibility = string.IsNullOrEmpty(item.DistanceText) ? ViewStates.Invisible : ViewStates.Visible;

        // A different background shows whether the distance is enabled.
        int gpsIconResourceId = item.DistanceIsEnabled ? Resource.Drawable.disttxtbg : Resource.Drawable.disttxtbg_disabled;
        distanceView.SetBackgroundResource(gpsIconResourceId);
      }

      /// <summary>
      /// Corrupt and any status not listed return -1 rather than a drawable id.
      /// </summary>
      protected int GetStatusImage(FeatureStatus value)
      {
        switch (value)
        {
          case FeatureStatus.Complete:
            return Resource.Drawable.status_complete;
          case FeatureStatus.Draft:
            return Resource.Drawable.status_draft;
          case FeatureStatus.Corrupt:
          default:
            return -1;
        }
      }
    } // end FeatureListAdapter: ObservableCollectionAdapter
    #endregion
  }
}
