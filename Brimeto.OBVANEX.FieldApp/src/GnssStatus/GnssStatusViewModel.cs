using System;
using System.Globalization;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The state of the position source in use: its connection, the last position with its
    /// accuracy, the satellites, the correction (real-time) status and the receiver's battery.
    /// StatusChanged is raised whenever any of them changes.
    /// </summary>
    public class GnssStatusViewModel : ViewModelBaseEx
    {
        private IPositionSource _positionSource;

        public GnssStatusViewModel()
        {
            // Watches again whenever the app switches position source, so events come from the
            // source in use.
            ApplicationController.Instance.PositionSourceChanged += (sender, e) => WatchPositionSource();
            WatchPositionSource();
        }

        public event EventHandler StatusChanged;

        private IPositionSource Source
        {
            get { return ApplicationController.Instance.PositionSource; }
        }

        private GnssPosition Position
        {
            // Null while disconnected, so a stale last position isn't shown as current.
            get { return Source == null || !Source.IsConnected ? null : Source.MostRecentPosition; }
        }

        public string ReceiverName
        {
            // The device's own receiver is shown by the name from the settings; an external one by
            // its identification.
            get { return Source is AndroidPositionSource ? SettingsManager.InternalReceiverDisplayName : Source.ReceiverIdentification; }
        }

        public string ConnectionText
        {
            get { return Source == null ? ConnectionState.Disconnected.ToString() : Source.ConnectionState.ToString(); }
        }

        public string LatitudeText
        {
            get { return Position == null ? "Latitude: -" : "Latitude: " + LatitudeConverter.Format(Position.Latitude, AngleFormatOption.DecimalDegrees); }
        }

        public string LongitudeText
        {
            get { return Position == null ? "Longitude: -" : "Longitude: " + LongitudeConverter.Format(Position.Longitude, AngleFormatOption.DecimalDegrees); }
        }

        public string HeightText
        {
            // Three decimals give millimetres: 12.3456 shows as "Height: 12.346 m".
            get { return Position == null || !Position.HasAltitude ? "Height: -" : Format("Height: {0:F3} m", Position.AntennaAdjustedAltitude); }
        }

        public string AccuracyText
        {
            get
            {
                // NaN means not reported. Without a horizontal accuracy nothing is shown; a
                // missing vertical one shows as "-".
                return Position == null || double.IsNaN(Position.HorizontalAccuracy) ? "Accuracy: -"
                    : Format("Accuracy: H {0:F2} m, V {1}", Position.HorizontalAccuracy,
                        double.IsNaN(Position.VerticalAccuracy) ? "-" : Format("{0:F2} m", Position.VerticalAccuracy));
            }
        }

        public string SatellitesText
        {
            get
            {
                var state = Source == null || !Source.IsConnected ? null : Source.SolutionState;
                if (state == null)
                {
                    return "Satellites: -";
                }
                // Without PDOP this reads "Satellites: 9"; with it, "Satellites: 9 (PDOP 1.8)".
                return double.IsNaN(state.PDOP) ? Format("Satellites: {0}", state.SatelliteCount)
                    : Format("Satellites: {0} (PDOP {1:F1})", state.SatelliteCount, state.PDOP);
            }
        }

        /// <summary>
        /// Whether the last position was corrected in real time.
        /// </summary>
        public bool RealtimeInUse
        {
            get { return Position != null && Position.IsCorrected; }
        }

        public string RealtimeText
        {
            get
            {
                if (!RealtimeInUse)
                {
                    return "Real-time: not in use";
                }
                string text = Format("Real-time: {0}, {1}", Position.CorrectionEngine, Position.CorrectionStatus.TypeFlag);
                // Age and station are known only from a BranelorPositionSource that reports a
                // real-time status.
                var branelor = Source as BranelorPositionSource;
                if (branelor != null && branelor.RealtimeStatus != null)
                {
                    text += Format(" (age {0} s, station {1})", branelor.RealtimeStatus.RTCAge, branelor.RealtimeStatus.StationID);
                }
                return text;
            }
        }

        /// <summary>
        /// Whether the receiver reports its battery level.
        /// </summary>
        public bool ShowBattery
        {
            get
            {
                var state = Source == null || !Source.IsConnected ? null : Source.HardwareState;
                return state != null && state.SupportsPowerLevel;
            }
        }

        public int BatteryPercent
        {
            // Math.Round rounds halves to even: 72.5 gives 72 and 73.5 gives 74.
            get { return ShowBattery ? (int)Math.Round(Source.HardwareState.PowerPercent) : 0; }
        }

        public string BatteryText
        {
            get { return ShowBattery ? Format("Battery: {0} %", BatteryPercent) : "Battery: -"; }
        }

        /// <summary>
        /// Current culture, so decimals follow the device's language, e.g. "12,346 m".
        /// </summary>
        private static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        private void WatchPositionSource()
        {
            if (_positionSource != null)
            {
                // Handlers come off the old source first, so it no longer raises StatusChanged and
                // handlers on a reused source aren't doubled.
                _positionSource.ConnectionStateChanged -= OnConnectionStateChanged;
                _positionSource.NewPosition -= OnNewPosition;
                _positionSource.SolutionStateChanged -= OnSolutionStateChanged;
                _positionSource.HardwareStateChanged -= OnHardwareStateChanged;
            }
            _positionSource = Source;
            if (_positionSource != null)
            {
                _positionSource.ConnectionStateChanged += OnConnectionStateChanged;
                _positionSource.NewPosition += OnNewPosition;
                _positionSource.SolutionStateChanged += OnSolutionStateChanged;
                _positionSource.HardwareStateChanged += OnHardwareStateChanged;
            }
            // Raised even when the source is unchanged, so the screen shows the source as it is
            // now.
            OnStatusChanged();
        }

        private void OnConnectionStateChanged(ConnectionState connectionState)
        {
            OnStatusChanged();
        }

        private void OnNewPosition(GnssPosition position)
        {
            OnStatusChanged();
        }

        private void OnSolutionStateChanged(SolutionState solutionState)
        {
            OnStatusChanged();
        }

        private void OnHardwareStateChanged(HardwareState hardwareState)
        {
            OnStatusChanged();
        }

        private void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }
        }
    }
}
