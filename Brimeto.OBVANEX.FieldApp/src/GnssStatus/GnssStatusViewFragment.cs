using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The content of the GNSS status screen: the view model's values, refreshed whenever the
    /// position source reports.
    /// </summary>
    public class GnssStatusViewFragment : FragmentBase<GnssStatusViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.GnssStatusViewFragment, container, false);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // Shown at once, so the screen doesn't wait for the first report from the receiver.
            ViewModel.StatusChanged += OnStatusChanged;
            ShowStatus();
        }

        public override void OnDestroy()
        {
            // Unsubscribing keeps the view model from calling into a destroyed fragment.
            ViewModel.StatusChanged -= OnStatusChanged;
            base.OnDestroy();
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            ShowStatus();
        }

        private void ShowStatus()
        {
            var model = ViewModel;
            SetTextViewText(Resource.Id.GnssReceiver, model.ReceiverName);
            SetTextViewText(Resource.Id.GnssConnection, model.ConnectionText);
            SetTextViewText(Resource.Id.GnssLatitude, model.LatitudeText);
            SetTextViewText(Resource.Id.GnssLongitude, model.LongitudeText);
            SetTextViewText(Resource.Id.GnssHeight, model.HeightText);
            SetTextViewText(Resource.Id.GnssAccuracy, model.AccuracyText);
            SetTextViewText(Resource.Id.GnssSatellites, model.SatellitesText);

            var realtime = View.FindViewById<GnssRealtimeStatusTextView>(Resource.Id.GnssRealtime);
            realtime.Text = model.RealtimeText;
            realtime.IsInUse = model.RealtimeInUse;

            View.FindViewById<Battery>(Resource.Id.GnssBattery).PowerPercent = model.BatteryPercent;
            // Hidden when the receiver gives no battery level; BatteryPercent is then 0.
            View.FindViewById(Resource.Id.GnssBatteryLayout).Visibility = model.ShowBattery ? ViewStates.Visible : ViewStates.Gone;
            SetTextViewText(Resource.Id.GnssBatteryText, model.BatteryText);
        }
    }
}
