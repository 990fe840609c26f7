using Android.Content;
using Android.Locations;
using Android.OS;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The phone's own GPS, through the LocationManager. Its degrees become radians here, as
    /// GnssPosition holds them.
    /// </summary>
    public class AndroidPositionSource : PositionSourceBase
    {
        private readonly LocationManager _locationManager;
        private readonly Listener _listener;

        public AndroidPositionSource(Context context)
        {
            _locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
            _listener = new Listener(this);
        }

        public override string ReceiverIdentification
        {
            get { return SettingsManager.InternalReceiverName; }
        }

        /// <summary>
        /// Asks for a fix every second; connected while the GPS provider is on.
        /// </summary>
        public override void Connect()
        {
            // With the GPS provider off, Failed is reported and no updates are requested.
            if (!_locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                OnConnectionStateChanged(ConnectionState.Failed);
                return;
            }
            // At most one fix each 1000 ms, with a minimum distance of 0 so fixes keep coming
            // while standing still.
            _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 1000, 0, _listener);
            OnConnectionStateChanged(ConnectionState.Connected);
        }

        public override void Disconnect()
        {
            _locationManager.RemoveUpdates(_listener);
            OnConnectionStateChanged(ConnectionState.Disconnected);
        }

        private void OnLocation(Location location)
        {
            // Only latitude and longitude are converted, 45 degrees giving about 0.7854 radians;
            // altitude is passed as Android reports it.
            var position = new GnssPosition(AngleConverter.ToRadians(location.Latitude, AngleUnits.Degrees),
                                            AngleConverter.ToRadians(location.Longitude, AngleUnits.Degrees), location.Altitude);
            position.ProviderType = ProviderType.GNSS;
            // Android reports a horizontal accuracy only.
            position.HorizontalAccuracy = location.Accuracy;
            // NaN marks the vertical accuracy as unknown.
            position.VerticalAccuracy = double.NaN;
            // Each fix marks positions as arriving.
            OnReceivingPositionsChanged(true);
            OnNewPosition(position);
        }

        /// <summary>
        /// A Java.Lang.Object so Android can call back into it as a location listener.
        /// </summary>
        private class Listener : Java.Lang.Object, ILocationListener
        {
            private readonly AndroidPositionSource _source;

            public Listener(AndroidPositionSource source)
            {
                _source = source;
            }

            public void OnLocationChanged(Location location)
            {
                _source.OnLocation(location);
            }

            public void OnProviderDisabled(string provider)
            {
                // Turning the provider off stops the positions but leaves the connection state as
                // it is.
                _source.OnReceivingPositionsChanged(false);
            }

            public void OnProviderEnabled(string provider)
            {
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
            }
        }
    }
}
