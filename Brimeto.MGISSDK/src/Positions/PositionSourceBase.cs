using System;
using System.Linq;
using System.Text;

using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// NaN in HDOP and PDOP means not reported, unlike the nullable DOPs on GnssPosition.
    /// </summary>
    public class SolutionState
    {
        public SolutionState()
        {
            HDOP = Double.NaN;
            PDOP = Double.NaN;
        }

        public int SatelliteCount 
        { 
            get; 
            set; 
        }

        public double HDOP
        {
            get;
            set;
        }

        public double PDOP
        {
            get;
            set;
        }
    }

    public class HardwareState
    {
        public HardwareState()
        {
            // NaN means no power level is known.
            PowerPercent = Double.NaN;
        }

        public bool AntennaConnected
        {
            get;
            set;
        }

        public bool ExternalAntenna
        {
            get;
            set;
        }

        public bool SupportsPowerLevel
        {
            get;
            set;
        }

        public double PowerPercent
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Shared state and event raising for receiver sources. Derived classes report changes through
    /// the protected On methods, which store the new state before raising the event, so handlers
    /// that read the properties see the new values.
    /// </summary>
    public abstract class PositionSourceBase : IPositionSource, IDisposable
    {
        private   GnssPosition           _mostRecentPosition    = null;
        private   double                 _mostRecentHeading     = 0.0;
        private   bool                   _receivingPositions    = false;
        private   ConnectionState        _connectionState       = ConnectionState.Disconnected;
        private   SolutionState          _solutionState         = null;
        private   HardwareState          _hardwareState         = null;
        private   AntennaSettings        _antennaSettings       = null;
    
        /// <summary>
        /// Event notification for a new GNSS position.
        /// </summary>
        public event NewPositionEventHandler NewPosition;

        /// <summary>
        /// Event notification for a new vehicle heading.
        /// </summary>
        public event NewHeadingEventHandler NewHeading;

        /// <summary>
        /// Event notification for change in receiving positions.
        /// </summary>
        public event ReceivingPositionsChangedEventHandler ReceivingPositionsChanged;

        /// <summary>
        /// Event notification when the connection state changes.
        /// </summary>
        public event ConnectionStateChangedEventHandler ConnectionStateChanged;

        /// <summary>
        /// Event notification when the state of the available positioning solution changes.
        /// </summary>
        public event SolutionStateChangedEventHandler SolutionStateChanged;

        /// <summary>
        /// Event notification when attributes of the hardware change.
        /// </summary>
        public event HardwareStateChangedEventHandler HardwareStateChanged;

        public PositionSourceBase()
        {
        }

        public virtual void Dispose()
        {
            // Only logs lingering subscribers at debug level; it never removes them.
            CheckEventHasNoSubscribers(this.NewPosition);
            CheckEventHasNoSubscribers(this.NewHeading);
            CheckEventHasNoSubscribers(this.ReceivingPositionsChanged);
            CheckEventHasNoSubscribers(this.ConnectionStateChanged);
            CheckEventHasNoSubscribers(this.SolutionStateChanged);
            CheckEventHasNoSubscribers(this.HardwareStateChanged);
        }

        public virtual bool SupportsRealTimeCorrections
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsSatelliteCount
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsDops
        {
            get
            {
                return false;
            }
        }

        public virtual bool SupportsBatteryLevel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Optional unique ID that a particular device type may have more than one device type for. 0–14 reserved for Brimeto internal use, 15–127 reserved for Brimeto external customer use, 128–254 are manufacturer or user-defined and can use any values in that range.
        /// </summary>
        public virtual int ReceiverDatID
        {
            get
            {
                // 0xFF lies outside the documented 0-254 ranges and serves as the default when a
                // source has no ID.
                return 0xFF;
            }
        }

        public abstract string ReceiverIdentification
        {
            get;
        }

        public virtual ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
        }

        public virtual SolutionState SolutionState
        {
            get
            {
                return _solutionState;
            }
        }

        public virtual HardwareState HardwareState
        {
            get
            {
                return _hardwareState;
            }
        }

        public virtual AntennaSettings AntennaSettings
        {
            get
            {
                return _antennaSettings;
            }
            set
            {
                _antennaSettings = value;
            }
        }


        /// <summary>
        /// Begin trying to connect with the device.
        /// </summary>
        public abstract void Connect();
        /// <summary>
        /// Disconnect the device - if it is already connected, or stop trying to connect.
        /// </summary>
        public abstract void Disconnect();
        /// <summary>
        /// Gets the current connection state of the device.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                return _connectionState == ConnectionState.Connected;
            }
        }

        /// <summary>
        /// Gets the GnssPosition associated with the most recent position.
        /// </summary>
        public virtual GnssPosition MostRecentPosition
        {
            get
            {
                return _mostRecentPosition;
            }
        }

        /// <summary>
        /// Gets the heading of the device associated with the most recent position, 
        /// or the last recorded heading if the most recent position did not specify a heading.
        /// </summary>
        public virtual double MostRecentHeading
        {
            get
            {
                return _mostRecentHeading;
            }
        }

        /// <summary>
        /// Gets whether or not the device is actively receiving positions.
        /// </summary>
        public virtual bool ReceivingPositions
        {
            get
            {
                return _receivingPositions;
            }
        }

        public virtual bool StartLogging(string fileName)
        {
            throw new NotImplementedException();
        }

        public virtual void StopLogging()
        {
            throw new NotImplementedException();
        }

        public virtual bool IsLogging
        {
            get
            {
                return false;
            }
        }
        
        public virtual bool IsReceiverSiRF
        {
            get
            {
                return false;
            }
        }

         /// <summary>
        /// Handles a GNSS Position from the device by storing the new position, caching the heading (if provided), 
        /// and raising the appropriate event
        /// </summary>
        protected virtual void OnNewPosition(GnssPosition gnssPosition)
        {
            // Keep track of position and heading
            _mostRecentPosition = gnssPosition;
            
            // A position without a heading leaves the last known heading in place.
            if (gnssPosition.HasHeading)
                _mostRecentHeading = gnssPosition.Heading;

            // And raise an event
            if (NewPosition != null)
                NewPosition(gnssPosition);
        }

        /// <summary>
        /// Handles a heading from a device, raising an event
        /// </summary>
        protected virtual void OnNewHeading(double heading)
        {
            _mostRecentHeading = heading;

            if (NewHeading != null)
                NewHeading(heading);
        }

        /// <summary>
        /// Handles a change in ReceivingPositions by, storing the new state and raising the event
        /// </summary>
        protected virtual void OnReceivingPositionsChanged(bool receivingPositions)
        {
            // The event is raised only on an actual change, so repeated reports of the same value
            // stay silent.
            if (_receivingPositions != receivingPositions)
            {
                _receivingPositions = receivingPositions;

                if (ReceivingPositionsChanged != null)
                    ReceivingPositionsChanged(receivingPositions);
            }
        }

        /// <summary>
        /// Handles a change in connecition state. Storing the new state, and raising the correct event(s).
        /// Also calls the OnConnected and OnDisconnected methods if appropriate.
        /// </summary>
        protected virtual void OnConnectionStateChanged(ConnectionState connectionState)
        {
            // Repeated reports of the same state are ignored, so OnConnected and OnDisconnected
            // run once per transition. Subscribers are notified before those hooks run, and any
            // state other than Connected or Disconnected calls neither.
            if (_connectionState != connectionState)
            {
                // Keep track of the new connection state
                _connectionState = connectionState;

                // Raise notification that the connection state has changed
                if (ConnectionStateChanged != null)
                    ConnectionStateChanged(connectionState);

                // If the device is now connected, call OnConnected
                if (connectionState == ConnectionState.Connected)
                    OnConnected();
                
                // If the device isn't connected, call OnDisconnected
                else if (connectionState == ConnectionState.Disconnected)
                    OnDisconnected();
            }
        }

        /// <summary>
        /// Raised on every call with no equality check, and null is passed through as given.
        /// </summary>
        protected virtual void OnSolutionStateChanged(SolutionState solutionState)
        {
            _solutionState = solutionState;

            if (SolutionStateChanged != null)
                SolutionStateChanged(solutionState);
        }

        protected virtual void OnHardwareStateChanged(HardwareState hardwareState)
        {
            _hardwareState = hardwareState;

            if (HardwareStateChanged != null)
                HardwareStateChanged(hardwareState);
        }

        /// <summary>
        /// Called whenever the device connects.
        /// </summary>
        protected virtual void OnConnected()
        {
        }

        /// <summary>
        /// Called whenever a device disconnects.
        /// </summary>
        protected virtual void OnDisconnected()
        {
            // Clear out any lingering position state information

            // Change the state of receiving positions to false, if raised, to no longer be receiving positions.
            OnReceivingPositionsChanged(false);

            // Clearing happens after ReceivingPositionsChanged is raised, so its handlers can
            // still read the last position and states; afterwards these properties return null
            // until new data arrives.
            _mostRecentPosition = null;
            _solutionState = null;
            _hardwareState = null;
        }

        private void CheckEventHasNoSubscribers(Delegate eventDelegate)
        {
            if (eventDelegate != null)
            {
                if (eventDelegate.GetInvocationList().Length != 0)
                {
                    int subscribers = eventDelegate.GetInvocationList().Length;
                    StringBuilder targetNames = new StringBuilder();

                    foreach (Delegate d in eventDelegate.GetInvocationList())
                    {
                        // A static handler has no Target, so its method is named instead.
                        targetNames.Append((targetNames.Length != 0 ? ", " : "") + (d.Target ?? d.Method).ToString());
                    }

                    Log.Instance.DebugFormat("Event: {0} still has {1} subscribers, with the following targets [{2}]",
                                            eventDelegate.Method.Name, subscribers, targetNames);
                }
            }
        }

    }
}
