using Android.Bluetooth;
using Android.Content;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Passes the Bluetooth discovery broadcasts (started, device found, finished) to the receiver
    /// list.
    /// </summary>
    public class BluetoothReceiver : BroadcastReceiver
    {
        private readonly ReceiverListViewModel _viewModel;

        public BluetoothReceiver(ReceiverListViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case BluetoothDevice.ActionFound:
                    var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
                    _viewModel.OnDeviceFound(device.Address);
                    break;
                case BluetoothAdapter.ActionDiscoveryStarted:
                    _viewModel.OnDiscoveryChanged(true);
                    break;
                case BluetoothAdapter.ActionDiscoveryFinished:
                    _viewModel.OnDiscoveryChanged(false);
                    break;
            }
        }

        /// <summary>
        /// Stops a running scan (a scan slows down a receiver connection).
        /// </summary>
        public void CancelDiscovery()
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            if (adapter != null && adapter.IsDiscovering)
            {
                adapter.CancelDiscovery();
            }
        }
    }
}
