/*
 * Dialog-styled activity that lists the feature types held by its view model and passes the tapped
 * one to ItemSelectedCommand. The list mixes two kinds of rows, separators and feature items, told
 * apart by IsFeature. The nested adapter gives each kind its own layout and view type, and it
 * disables separators so that only features can be tapped. NoHistory keeps the activity out of the
 * back stack once the user leaves it.
 */
using Brimeto.OBVANEX.Resources;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Data.Field;
using Data.Field.Feature;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using Brimeto.OBVANEX.FieldApp;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    [Activity(Theme = "@style/Theme.Dialog", NoHistory = true)]
    public class FeatureTypesListView : ActivityBaseEx<FeatureTypesListViewModel>, Android.Widget.AdapterView.IOnItemClickListener
    {

        private ListView _list;

        #region Lifecyle events

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Title = TerraFlexStrings.FI_CreateNew;
            SetContentView(Resource.Layout.feature_type_list);
            // The layout must contain a ListView with the platform list id for this lookup to find
            // it.
            _list = FindViewById<ListView>(Android.Resource.Id.List);

            // Create new list adapter
            _list.Adapter = new CustomAdapter(this) { DataSource = ViewModel.FeatureTypesList };
            _list.OnItemClickListener = this;
        }

        #endregion


        public void OnItemClick(Android.Widget.AdapterView parent, View view, int position, long id)
        {
            // Separators are disabled through IsEnabled, so a click here comes from a feature row.
            FeatureTypesData selectedItem = ViewModel.FeatureTypesList[position];
            ViewModel.ItemSelectedCommand.Execute(selectedItem);
        }

        private class CustomAdapter : ObservableAdapter<FeatureTypesData>
        {

            private Activity _context;

            public CustomAdapter(Activity context)
            {
                _context = context;
            }

            /// <summary>
            /// The count must cover every value GetItemViewType returns, 0 and 1, so the list only
            /// reuses a row for a position of the same kind.
            /// </summary>
            public override int ViewTypeCount
            {
                get
                {
                    // Returns two types of views
                    // Separator and Item
                    return 2;
                }
            }

            public override int GetItemViewType(int position)
            {
                if (ItemIsFeature(position))
                {
                    // Item
                    return 1;
                }
                else
                {
                    // Separator
                    return 0;
                }
            }

            /// <summary>
            /// Returning false makes the list ask IsEnabled for each position.
            /// </summary>
            public override bool AreAllItemsEnabled()
            {
                // Only items are clickable, make separators unclickable
                return false;
            }

            public override bool IsEnabled(int position)
            {
                return ItemIsFeature(position);
            }


            /// <summary>
            /// Called to check whether an item is a feature
            /// </summary>
            /// <param name="position"></param>
            /// <returns></returns>
            private bool ItemIsFeature(int position)
            {
                return (this[position].IsFeature);
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                FeatureTypesData data = this[position];

                // Inflate only when no recycled row is given; a recycled row already has the
                // layout for this position's kind, because GetItemViewType keeps the two kinds
                // apart.
                if (convertView == null)
                {
                    int layoutResource;
                    if (data.IsFeature)
                    {
                        // Item
                        layoutResource = Resource.Layout.feature_type_list_item;
                    }
                    else
                    {
                        // Separator
                        layoutResource = Resource.Layout.feature_type_list_separator;
                    }

                    LayoutInflater inflater = (LayoutInflater)_context.GetSystemService(Context.LayoutInflaterService);
                    convertView = inflater.Inflate(layoutResource, null);
                }

                // New and recycled rows are both refilled here, so no earlier row's text or icon
                // stays visible.
                if (data.IsFeature)
                {
                    // Item
                    FeatureTypesImageView img = convertView.FindViewById<FeatureTypesImageView>(Resource.Id.feature_type_icon);
                    img.ImageData = data.ImageData;

                    TextView titleView = convertView.FindViewById<TextView>(Resource.Id.feature_type_name);
                    titleView.Text = data.Name;
                }
                else
                {
                    // Separator
                    var newFeatureText = convertView.FindViewById<TextView>(Resource.Id.new_feature_type_text);
                    newFeatureText.Text = data.Name;
                }
                return convertView;
            }
        }

    }
}
