using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The current project's inspections (its forms, as the form list has them); a tap opens one in
    /// the form screen, Create new starts one.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class FIInspectionListView : ActivityBaseEx<FeatureListViewModel>
    {
        private ListView _list;
        private List<FeatureListItem> _items = new List<FeatureListItem>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = "Inspections";
            SetContentView(Resource.Layout.FIInspectionListView);
            _list = FindViewById<ListView>(Resource.Id.fi_inspection_list);
            _list.ItemClick += (sender, e) =>
            {
                var item = _items[e.Position];
                if (item.FeatureStatus != FeatureStatus.Corrupt)
                {
                    ApplicationController.Instance.EditFeature(item.Feature);
                }
            };
            SetTextViewText(Resource.Id.fi_inspection_new, TerraFlexStrings.FI_CreateNew);
            FindViewById<Button>(Resource.Id.fi_inspection_new).Click += (sender, e) => ApplicationController.Instance.CreateNewFeature();
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// The rows are read again each time, as forms are saved on the form screen.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _items = ViewModel.FeatureList.ToList();
            _list.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1,
                _items.Select(i => string.Join(" ", new[] { i.Layer, i.Label1, "(" + i.FeatureStatus + ")" }.Where(t => !string.IsNullOrEmpty(t)))).ToList());
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
