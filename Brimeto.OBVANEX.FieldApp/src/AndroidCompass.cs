using System;
using Android.Content;
using Android.Hardware;
using Android.Locations;
using Java.Lang;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Heading from the rotation vector sensor; true heading adds the declination from one location
    /// fix.
    /// </summary>
    public class AndroidCompass : Java.Lang.Object, ICompass, ISensorEventListener, ILocationListener
    {
        #region Constructor

        public AndroidCompass(Context context)
        {
            // The context must be non-null when this is constructed.
            _sensorManager = (SensorManager)context.GetSystemService(Context.SensorService);
            _locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
        }

        /// <summary>Releases resources</summary>
        protected override void Dispose(bool disposing)
        {
            // Stop listening for heading updates
            StopListening();

            // Dispose of objects
            _sensorManager.Dispose();
            _sensorManager = null;
            _locationManager.Dispose();
            _locationManager = null;

            // Runs after StopListening, so no further headings are raised from here.
            ApplicationController.Instance.CheckEventHasNoSubscribers(HeadingReceived);

            // Call base class
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        /// <summary>Notifies of a new compass heading having been received.</summary>
        public event HeadingReceivedEventHandler HeadingReceived;

        #endregion

        #region Properties

        /// <summary>The magnetic heading in radians</summary>
        public float MagneticHeading
        {
            // NaN until the first throttled sensor update.
            get { return _rotationHeading; }
        }

        /// <summary>The true heading, in radians</summary>
        public float TrueHeading
        {
            // Remains NaN until a location fix has produced a GeomagneticField.
            get { return _trueHeading; }
        }

        #endregion

        #region Compass Implementation

        /// <summary>Start monitoring for compass heading updates</summary>
        public void StartListening()
        {
            // Check to see if we are already listening
            if (_isListening)
            {
                return;
            }

            // Listen for compass updates
            var sensor = _sensorManager.GetDefaultSensor(SensorType.RotationVector);
            _sensorManager.RegisterListener(this, sensor, SensorDelay.Normal);

            // Listen for location updates
            if (_geomagneticField == null)
            {
                // Both providers are requested; the first fix from either one sets the declination
                // and removes the updates.
                _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, this);
                _locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 0, 0, this);
            }

            // Location updates are skipped once a field exists, so later restarts listen to the
            // sensor only.
            _isListening = true;
        }

        /// <summary>Stop monitoring for compass heading updates</summary>
        public void StopListening()
        {
            // Check to see if we are not listening
            if (!_isListening)
            {
                return;
            }

            // Stop listening for updates
            _sensorManager.UnregisterListener(this);
            _locationManager.RemoveUpdates(this);
            _isListening = false;
        }

        /// <summary>
        /// Compass updated.
        /// </summary>
        public void OnSensorChanged(SensorEvent e)
        {
            // we received a sensor event. it is a good practice to check
            // that we received the proper event
            if (e.Sensor.Type == SensorType.RotationVector)
            {
                // set the rotation matrix data with the new sensor data
                // but watch out if the length of the sensor data changes
                // during runtime
                if (e.Values.Count != _rData.Length)
                {
                    // Resized to whatever the sensor delivers, since the value count can vary
                    // between devices.
                    _rData = new float[e.Values.Count];
                }
                e.Values.CopyTo(_rData, 0);
            }
            else
            {
                return;
            }

            // Throttle heading updates 
            var newTicks = (uint)System.Environment.TickCount;
            // Unsigned subtraction keeps the 100 ms throttle correct when TickCount wraps, e.g. 5
            // - 4294967291 gives 10.
            if ((newTicks - _tickCountOfLastUpdate) >= 100)
            {
                _tickCountOfLastUpdate = newTicks;

                // compute the rotation matrix
                SensorManager.GetRotationMatrixFromVector(_R, _rData);

                // Get the azimuth (rotation around the -z axis)
                // 0 to PI       is heading from 0 degrees to 180 degrees.
                // -PI to 0      is heading from 180 degrees to 359 degrees.
                output = new float[3];
                SensorManager.GetOrientation(_R, output);
                // Azimuth in radians, from -PI to PI.
                _rotationHeading = output[0];

                // Check to see if declination has been determined
                if (_geomagneticField != null)
                {
                    // Must convert from Degrees to Radians
                    // 1 Degree = 0.017453292519943295 Radians
                    _trueHeading = _rotationHeading + _geomagneticField.Declination * 0.017453292519943295f;
                }

                // Notify of new compass heading
                if (HeadingReceived != null)
                {
                    // Magnetic and true heading are passed together; true heading may still be
                    // NaN.
                    HeadingReceived(_rotationHeading, _trueHeading);
                }
            }
        }

        /// <summary>
        /// Called when the accuracy of the registered sensor has changed.  Unlike
        /// onSensorChanged(), this is only called when this accuracy value changes.
        /// </summary>
        public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy)
        {
        }

        /// <summary>
        /// Updates the declination used to correct from magnetic (compass) to true heading
        /// </summary>
        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Declination is computed once from the first fix and never refreshed afterwards.
            if (_geomagneticField == null)
            {
                // Store GeomagneticField for true heading corrections
                _geomagneticField = new GeomagneticField(
                                            (float)location.Latitude,
                                            (float)location.Longitude,
                                            (float)location.Altitude,
                                            JavaSystem.CurrentTimeMillis());

                // Stop listening for location updates now that we have what we need
                _locationManager.RemoveUpdates(this);
            }
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Android.OS.Bundle bundle)
        {
        }

        #endregion

        #region Private Variables

        private SensorManager _sensorManager;
        private LocationManager _locationManager;
        private bool _isListening;
        private GeomagneticField _geomagneticField;
        private float _rotationHeading = float.NaN;
        private float _trueHeading = float.NaN;

        private float[] _rData = new float[5];
        private float[] _R = new float[9];
        private float[] output = new float[3];

        /// <summary>Tracks when last sensor update was received</summary>
        private uint _tickCountOfLastUpdate;

        #endregion
    }
}
