/*
 * Lists nearby and recent receivers and lets the user pick one. On activity creation it binds the
 * list to the view model's collection and registers a Bluetooth broadcast receiver for discovery
 * events. It hands that receiver to the view model and unregisters it in OnDestroy. Discovery
 * restarts on every OnStart. Clicks pass the chosen entry to the view model's command.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    public class ReceiverListViewFragment : FragmentBase<ReceiverListViewModel>, AdapterView.IOnItemClickListener
    {
	    private BluetoothReceiver _bluetoothReceiver;
        private ListView _listView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
			View view = inflater.Inflate(Resource.Layout.ReceiverListViewFragment, container, false);
			SetHasOptionsMenu(true);
			// The layout's list uses the platform id android:id/list.
			_listView = view.FindViewById<ListView>(Android.Resource.Id.List);
			_listView.OnItemClickListener = this;
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
			// The adapter wraps the view model's observable collection, so changes made there show
			// up in the list.
			_listView.Adapter = new ReceiverListAdapter(Activity, ViewModel.ReceiverList);

			var intentFilter = new IntentFilter();
			// Covers devices found plus discovery start and finish, and all of them reach the view
			// model through BluetoothReceiver.
			intentFilter.AddAction(BluetoothDevice.ActionFound);
			intentFilter.AddAction(BluetoothAdapter.ActionDiscoveryFinished);
			intentFilter.AddAction(BluetoothAdapter.ActionDiscoveryStarted);

			_bluetoothReceiver = new BluetoothReceiver(ViewModel);
            Activity.RegisterReceiver(_bluetoothReceiver, intentFilter);
	        ViewModel.BluetoothReceiver = _bluetoothReceiver;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Discovery is cancelled before the receiver is unregistered, matching the
            // registration made in OnActivityCreated.
            _bluetoothReceiver.CancelDiscovery();
	        Activity.UnregisterReceiver(_bluetoothReceiver);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Runs each time the fragment becomes visible again, not only once.
            ViewModel.StartDiscovery();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.ReceiverListView_actions, menu);

            var clearList = menu.FindItem(Resource.Id.ReceiverListViewClearRecent);
            clearList.SetTitle(TerraFlexStrings.ClearRecentList);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
			var id = item.ItemId;
			if(id == Resource.Id.ReceiverListViewClearRecent)
            {
                ViewModel.ClearRecentList();
                return true;
			}
			// Returns false for other items so the activity's handler, such as the up arrow, still
			// receives them.
			return false;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Indexes the same collection the adapter shows, so a position maps directly to the
            // tapped entry.
            var obj = ViewModel.ReceiverList[position];
            ViewModel.ItemSelectedCommand.Execute(obj);
		}
    }
}
