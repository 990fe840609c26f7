using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;
using GalaSoft.MvvmLight.Views;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// A sub-inspection of the form being filled: a step of a sub-inspection field, opened by picking
    /// the step in the field's list. Complete marks the step done, which the field's count shows.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class FISubInspectionView : ActivityBaseEx<FormViewModel>
    {
        /// <summary>
        /// Opens the sub-inspection of the step picked in the element. The pick is cleared first, so
        /// the element's later changes (its count) open nothing.
        /// </summary>
        public static void Open(SubInspectionElement element)
        {
            var item = element.Value as SubInspectionElementItem;
            if (item == null)
            {
                return;
            }
            element.Value = null;
            Services.Get<INavigationService>().NavigateTo("FISubInspectionView", new KeyValuePair<string, string>(element.Caption, (string)item.Step));
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            var step = (KeyValuePair<string, string>)((CustomNavigationService)Services.Get<INavigationService>()).GetAndRemoveParameter(Intent);
            Title = step.Value;
            SetContentView(Resource.Layout.FISubInspectionView);
            SetTextViewText(Resource.Id.fi_subinspection_field, step.Key);
            SetTextViewText(Resource.Id.fi_subinspection_step, step.Value);
            FindViewById<Button>(Resource.Id.fi_subinspection_complete).Click += (sender, e) =>
            {
                ViewModel.CompleteSubInspection(step.Key, step.Value);
                ViewNavigator.GoBack();
            };
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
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
