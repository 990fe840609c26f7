/*
 * Supplies rows for a list of receivers, with three row layouts: device items, section headings,
 * and a third layout shared by every other item kind. GetItemViewType and GetResourceId classify
 * items in the same order, so a row is reused only for items that use the same layout. PrepareView
 * then fills the row according to the item's concrete type. Activated is set from IsSelected so
 * the layouts can style selected rows.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.ObjectModel;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// ReceiverListAdapter is a custom collection adapter for a heterogeneous list view containing
    /// ReceiverListItems and ReceiverListHeadings.
    /// </summary>
    public class ReceiverListAdapter : ObservableCollectionAdapter<ReceiverListItemBase>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReceiverListAdapter(Activity context, ObservableCollection<ReceiverListItemBase> items) : base(context, items)
        {        
        }

        public override int ViewTypeCount
        {
            // Must equal the number of distinct values GetItemViewType can return, which is 0, 1
            // and 2.
            get { return 3; }
        }

        public override int GetItemViewType(int position)
        {
            var item = this[position];
            if (item is ReceiverListItem)
                return 0;
            
            if (item is ReceiverListHeading)
                return 1;

            // ReceiverListItemBlueBottle, ReceiverListItemInternal and any other subtype all land
            // here. They share one layout, so they can also share recycled rows.
            return 2;
        }

        public override bool AreAllItemsEnabled()
        {
            // Each position is still reported enabled by IsEnabled, so headings receive clicks as
            // well as device rows.
            return false;
        }

        public override bool IsEnabled(int position)
        {
            return true;
        }

        protected override int GetResourceId(int position)
        {
            var item = this[position];
            if (item is ReceiverListItem)
                return Resource.Layout.ReceiverListItemTemplate;

            if (item is ReceiverListHeading)
                return Resource.Layout.ReceiverListHeadingTemplate;

            return Resource.Layout.ReceiverListBlueBottleTemplate;
        }

        /***********************************************
        ** Customize the view based on the item type **
        ***********************************************/

		protected override void PrepareView(int position, ReceiverListItemBase item, View view)
        {
            // Type checks run in the same order as in GetItemViewType. An item that matches none
            // of the first three is cast to ReceiverListItemInternal.
            if (item is ReceiverListItem)
            {
				PrepareView((ReceiverListItem)item, view);
			}
            else if (item is ReceiverListHeading)
            {                    
				PrepareView((ReceiverListHeading)item, view);
			}
            else if (item is ReceiverListItemBlueBottle)
            {
                PrepareView((ReceiverListItemBlueBottle)item, view);
            }
            else
            {
                PrepareView((ReceiverListItemInternal)item, view);
            }
        }

        private void PrepareView(ReceiverListItem item, View view)
        {
            var status = view.FindViewById<TextView>(Resource.Id.DeviceConnectionStatus);
            status.Text = item.DeviceConnectionStatus;

            var statusIcon = view.FindViewById(Resource.Id.ConnectionStatusIcon);
            // Activated drives activated-state drawables in the row layout, so selected devices
            // look different.
            statusIcon.Activated = item.IsSelected;

            var deviceName = view.FindViewById<TextView>(Resource.Id.DeviceName);
            deviceName.Text = item.DeviceName;
            deviceName.Activated = item.IsSelected;

            var deviceModel = view.FindViewById<TextView>(Resource.Id.DeviceModel);
            deviceModel.Text = item.DeviceModel;
            deviceModel.Activated = item.IsSelected;
            // An empty or null model hides the line completely (Gone), so it takes no space.
            deviceModel.Visibility = string.IsNullOrEmpty(item.DeviceModel) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void PrepareView(ReceiverListHeading heading, View view)
        {
            var headingView = view.FindViewById<TextView>(Resource.Id.DeviceName);
            headingView.Text = heading.HeadingName;

            // Update the animation for the scanning icon
            var icon = view.FindViewById<ScanningAnimationImageView>(Resource.Id.ScanningIcon);
            // The scanning icon's drawable must be an AnimationDrawable, because IsAnimating
            // starts and stops it.
            icon.IsAnimating = heading.IsAnimating;

            // Visibility is only ever set to Visible here. When HasAnimation is false, the row
            // keeps whatever visibility it already has.
            if (heading.HasAnimation)
                icon.Visibility = ViewStates.Visible;
        }

        private void PrepareView(ReceiverListItemBlueBottle item, View view)
        {
            // This template uses lower-case view ids, unlike ReceiverListItemTemplate, so its ids
            // are not interchangeable with that one.
            var status = view.FindViewById<TextView>(Resource.Id.deviceConnectionStatus);
            status.Text = item.DeviceConnectionStatus;

            var statusIcon = view.FindViewById(Resource.Id.connectionStatusIcon);
            statusIcon.Activated = item.IsSelected;

            var deviceName = view.FindViewById<TextView>(Resource.Id.deviceName);
            deviceName.Text = item.Name;
            deviceName.Activated = item.IsSelected;
        }

        private void PrepareView(ReceiverListItemInternal item, View view)
        {
            // Fills the same shared template and ids as the BlueBottle case, reading Name rather
            // than DeviceName.
            var status = view.FindViewById<TextView>(Resource.Id.deviceConnectionStatus);
            status.Text = item.DeviceConnectionStatus;

            var statusIcon = view.FindViewById(Resource.Id.connectionStatusIcon);
            statusIcon.Activated = item.IsSelected;

            var deviceName = view.FindViewById<TextView>(Resource.Id.deviceName);
            deviceName.Text = item.Name;
            deviceName.Activated = item.IsSelected;
        }
    }
}
