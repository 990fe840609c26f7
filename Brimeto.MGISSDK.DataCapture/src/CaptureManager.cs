/*
 * Connects a stream of GNSS positions to geometry capture. Each new position from the position
 * source passes session and antenna checks, may be stored in the current job, and is fed into the
 * single current construction: an averaged point or a track. Geometries made by
 * StartGeometryCapture attach to that construction through StartAveragePoint or StartTrack, and
 * are told when it changes or closes. Data manager session events reset per-session state, and
 * open or close a raw GNSS log file named after the session.
 */
using System;
using System.Collections.Generic;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Geometries;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Data.Common;
using Brimeto.MGISSDK.Utilities;
using System.IO;

namespace Brimeto.MGISSDK.DataCapture
{
    public class CaptureManager
    {
        private DataManager _dataManager = null;
        private IPositionSource _positionSource = null;
        private ILog _log = null;
		
        private string _gnssDataDirectory = string.Empty;
        private string _gnssFilename = string.Empty;
        private string _gnssLoggingError = string.Empty;

        private Boolean _logGnssData = false;
        private bool _positionReceivedInThisSession = false;

        /// <summary>
        /// Only stored and returned through NotInFeaturePositionInterval.
        /// </summary>
        private int _notInFeaturePostionInterval = 0;
        /// <summary>
        /// Geometries created by StartGeometryCapture and not yet ended; captureGeometry_Ended
        /// removes them.
        /// </summary>
        private List<CaptureGeometry> _openGeometries = new List<CaptureGeometry>();
        /// <summary>
        /// Geometries attached to _currentGnssConstruction; emptied when that construction ends.
        /// </summary>
        private List<CaptureGeometry> _activeGeometries = new List<CaptureGeometry>();
        /// <summary>
        /// At most one construction exists at a time, either an AveragePointConstruction or a
        /// TrackConstruction; null when nothing is being captured.
        /// </summary>
        private GNSSConstruction _currentGnssConstruction = null;
        private double? _requiredAccuracy = null;
        private AccuracyType _accuracyType = AccuracyType.HorizontalCEA;
        /// <summary>
        /// Exists only while an averaged point is being built; StartAveragePoint creates it and
        /// EndAveragePoint clears it.
        /// </summary>
        private PositionsNeededCalculator _positionsNeededCalculator = null;
        /// <summary>
        /// Accuracy of the last position that passed the checks in positionSource_NewPosition; it
        /// seeds the calculator of the next averaged point.
        /// </summary>
        private double? _lastPositionAccuracy = null;

        //this gets set to true when there is a current session, false when the session closes
        private bool _inSession = false;

        //need to make sure that the antenna hasn't changed since the start of the session
        private HardwareState _hardwareStateOnSessionStart = null;
        //the hardware state is updated while there is a current session
        //所以，如果收到了一个位置，我们可以知道当前的天线连接状态
        private HardwareState _hardwareState = null;

        #region events

#region PositionLogged
        private PositionLoggedEventHandler PositionLoggedEvent;
        public event PositionLoggedEventHandler PositionLogged
        {
            add { PositionLoggedEvent += value; }
            remove { PositionLoggedEvent -= value; }
        }
#endregion  // PositionLogged

#region PositionLoggedPosition
        private PositionLoggedPositionEventHandler PositionLoggedPositionEvent;
        public event PositionLoggedPositionEventHandler PositionLoggedPosition
        {
            add { PositionLoggedPositionEvent += value; }
            remove { PositionLoggedPositionEvent -= value; }
        }
#endregion  // PositionLoggedPosition

#region GeometryCaptureStarted
        private GeometryCaptureStartedEventHandler GeometryCaptureStartedEvent;
        public event GeometryCaptureStartedEventHandler GeometryCaptureStarted
        {
            add { GeometryCaptureStartedEvent += value; }
            remove { GeometryCaptureStartedEvent -= value; }
        }
#endregion  // GeometryCaptureStarted

#region GnssDataFileClosed
        private GnssDataLoggingEventHandler GnssDataFileClosedEvent;
        public event GnssDataLoggingEventHandler GnssDataFileClosed
        {
            add { GnssDataFileClosedEvent += value; }
            remove { GnssDataFileClosedEvent -= value; }
        }
#endregion  // GnssDataFileClosed
#endregion  // events
        
        /// <summary>
        /// Subscribes to session events and position events at once, so positions can arrive as
        /// soon as the constructor returns. Capture defaults to real time plus post-processing, and
        /// antenna changes are ignored.
        /// </summary>
        public CaptureManager(DataManager dataManager, IPositionSource positionSource, ILog log, string gnssDataDirectory)
        {
            _dataManager = dataManager;
            _positionSource = positionSource;
            _log = log;
            _gnssDataDirectory = gnssDataDirectory;

            DataCaptureType = DataCaptureType.RealTimeAndPostProcessing;
            IgnoreAntennaChanges = true;

            _dataManager.SessionStarted += new ObjectEventHandler(dataManager_SessionStarted);
            _dataManager.SessionClosed += new EventHandler(dataManager_SessionClosed);

            _positionSource.NewPosition += new NewPositionEventHandler(positionSource_NewPosition);
            _positionSource.HardwareStateChanged += new HardwareStateChangedEventHandler(positionSource_HardwareStateChanged);
        }

        /// <summary>
        /// Removing newly created delegates works because delegate equality compares the target and
        /// the method, not the instance.
        /// </summary>
        ~CaptureManager()
        {
            _dataManager.SessionStarted -= new ObjectEventHandler(dataManager_SessionStarted);
            _dataManager.SessionClosed -= new EventHandler(dataManager_SessionClosed);
            
            _positionSource.NewPosition -= new NewPositionEventHandler(positionSource_NewPosition);
            _positionSource.HardwareStateChanged -= new HardwareStateChangedEventHandler(positionSource_HardwareStateChanged);
        }
        public DataCaptureType DataCaptureType { get; set; }
        public bool IgnoreAntennaChanges { get; set; }
        /// <summary>
        /// Is GNSS logging active now?
        /// </summary>
        public bool IsGnssLogging
        {
            get
            {
                // Reports whether the source is actually logging, while LogGnssData only records
                // the request.
                return _positionSource.IsLogging;
            }
        }

        /// <summary>
        /// Can be used to turn GNSS logging on/off during a job invalidating the need to start and stop sessions for this purpose.
        /// </summary>
        public bool LogGnssData
        {
            get { return _logGnssData; }
            set
            {
                // Only RealTimeAndPostProcessing accepts a change; in RealTimeOnly mode the setter
                // leaves the flag as it was. Turning the flag on with no current session only
                // records it, and dataManager_SessionStarted then starts the file.
                if (_logGnssData != value)
                {
                    if (DataCaptureType == DataCaptureType.RealTimeAndPostProcessing)
                    {
                        _logGnssData = value;

                        if (!_logGnssData)
                        {
                            StopGnssLogging();
                        }
                        else if (_logGnssData && _dataManager.CurrentJob != null && _dataManager.CurrentJob.CurrentSession != null)
                        {
                            StartGnssLogging();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the GNSS file being created while grabbing data.
        /// </summary>
        public string GnssFilename
        {
            get { return _gnssFilename; }
        }

        /// <summary>
        /// Gets the error that occurred while GNSS logging
        /// </summary>
        public string GnssLoggingError
        {
            get { return _gnssLoggingError; }
        }


        /// <summary>
        /// Forces GNSS logging to start.
        /// </summary>
        /// <returns></returns>
        private bool StartGnssLogging()
        {
            // Callers other than dataManager_SessionStarted must ensure a current job and session
            // exist, because the session is read without a null check.
            if (DataCaptureType == DataCaptureType.RealTimeOnly)
                return false;

            Session s = _dataManager.CurrentJob.CurrentSession;

            // The session keeps the bare file name, while _gnssFilename keeps the full path that
            // StopGnssLogging reports later.
            string filename = s.ID.ToString() + ".t0x";
            _gnssFilename = Path.Combine(_gnssDataDirectory, filename);

            _dataManager.CurrentJob.CurrentSession.GnssFilename = filename;

            _dataManager.CurrentJob.CurrentSession.ReceiverID = _positionSource.ReceiverDatID;
            _dataManager.CurrentJob.CurrentSession.SetAntennaType(_positionSource.AntennaSettings.AntennaType, _positionSource.AntennaSettings.MeasurementMethod);

            // While raw data is logged, accuracy is read as the best of real-time and
            // post-processed; StopGnssLogging resets it to real-time (CEA).
            _accuracyType = AccuracyType.HorizontalBest;

            return _positionSource.StartLogging(_gnssFilename);
        }

        /// <summary>
        /// Forces GNSS logging to stop.
        /// </summary>
        private void StopGnssLogging()
        {
            if (DataCaptureType == DataCaptureType.RealTimeOnly)
                return;

            // Uses the path from the last StartGnssLogging; the closed event receives only the
            // file name, without the directory.
            string fullGnssFile = _gnssFilename;
            string gnssFile = Path.GetFileName(fullGnssFile);

            _positionSource.StopLogging();
            if (GnssDataFileClosedEvent != null)
                GnssDataFileClosedEvent(gnssFile);

            _accuracyType = AccuracyType.HorizontalCEA;
        }

        #region Session handling

        private void dataManager_SessionStarted(object sender, ObjectEventArgs e)
        {
            // Both the start state and the current state take the source's state now;
            // positionSource_HardwareStateChanged fills in the start state later if it is null
            // here.
            _inSession = true;
            _hardwareStateOnSessionStart = _positionSource.HardwareState;
            _hardwareState = _positionSource.HardwareState;

            // In RealTimeOnly mode this returns before _positionReceivedInThisSession is reset, so
            // the skip-first-position step in positionSource_NewPosition happens only once per
            // manager.
            if (DataCaptureType == DataCaptureType.RealTimeOnly)
                return;

            try
            {
                if (_logGnssData)
                {
                    // Stopping first makes every session get its own file, even if logging was
                    // left running.
                    if (IsGnssLogging)
                        StopGnssLogging();

                    StartGnssLogging();
                }

                // If StartGnssLogging throws, this reset is skipped. The error goes to
                // GnssLoggingError and the log instead of reaching the data manager.
                _positionReceivedInThisSession = false;
            }
            catch (Exception ex)
            {
                _gnssLoggingError = ex.Message;
                _log.Error(string.Format("Error logging GNSS: \"{0}\"", _gnssLoggingError));
            }
        }

        private void dataManager_SessionClosed(object sender, EventArgs e)
        {
            _inSession = false;
            _hardwareStateOnSessionStart = null;
            _hardwareState = null;
            
            if (DataCaptureType == DataCaptureType.RealTimeOnly)
                return;

            try
            {
                // Stops only when the source reports logging, so a session without a file raises
                // no GnssDataFileClosed event.
                if (IsGnssLogging)
                    StopGnssLogging();
            }
            catch (Exception ex)
            {
                _gnssLoggingError = ex.Message;
                _log.Error(string.Format("Error logging GNSS: \"{0}\"", _gnssLoggingError));
            }
        }

        #endregion

        #region GNSS/position input handling
        /// <summary>
        /// The order of steps is: drop the position when no construction exists; drop the first
        /// position after the flag resets; apply antenna checks; record accuracy; store the raw
        /// position; update the point's needed count; add the position to the construction; then
        /// raise the events.
        /// </summary>
        private void positionSource_NewPosition(GnssPosition gnssPosition)
        {
            if (_currentGnssConstruction == null)
                return;

            // The first position reaching this point after the flag is cleared only sets the flag
            // and is not used.
            if (!_positionReceivedInThisSession)
            {
                _positionReceivedInThisSession = true;
                return;
            }

            //如果设置了 IgnoreAntennaChanges = false，并且_inSession为真（表示有当前会话）
            if (!IgnoreAntennaChanges && _inSession)
            {
                // A position is dropped when either hardware state is missing or shows no antenna.
                // It is also dropped when the external-antenna flag differs from the session
                // start. Those dropped positions do not update _lastPositionAccuracy and raise no
                // events.
                if (_hardwareStateOnSessionStart == null || !_hardwareStateOnSessionStart.AntennaConnected
                    || _hardwareState == null || !_hardwareState.AntennaConnected )    
                    return;

                //检查开始时和现在使用的是否同为外接天线
                if(_hardwareStateOnSessionStart.ExternalAntenna != _hardwareState.ExternalAntenna)
                    return;
            }

            _lastPositionAccuracy = gnssPosition.GetAccuracy(_accuracyType);

            if (DataCaptureType == DataCaptureType.RealTimeAndPostProcessing)
            {
                // The raw position is stored even when the construction later rejects it.
                _dataManager.CurrentJob.StorePosition(gnssPosition); // store the original position
            }

            if (_currentGnssConstruction is AveragePointConstruction)
            {
                // Setting the estimate moves the needed count halfway toward a new recommendation,
                // because StartAveragePoint has already read PositionsNeeded once.
                _positionsNeededCalculator.EstimatedAccuracy = gnssPosition.GetAccuracy(_accuracyType);
                ((AveragePointConstruction)_currentGnssConstruction).GoodPositionsNeeded = _positionsNeededCalculator.PositionsNeeded;
            }

            bool newPositionUsed = _currentGnssConstruction.AddInputPosition(gnssPosition);
            if (newPositionUsed)
            {
                foreach (CaptureGeometry captureGeometry in _activeGeometries)
                {
                    // Active geometries are told only when the construction accepted the position.
                    captureGeometry.GnssConstructionChanged();
                }
            }

            if (PositionLoggedEvent != null)
                PositionLoggedEvent(newPositionUsed);

            if (PositionLoggedPositionEvent != null)
                PositionLoggedPositionEvent(gnssPosition);
        }

        /// <summary>
        /// Changes are ignored outside a session, so _hardwareState stays null there.
        /// </summary>
        private void positionSource_HardwareStateChanged(HardwareState hardwareState)
        {
            if (!_inSession)
                return;

            if (_hardwareStateOnSessionStart == null)
                _hardwareStateOnSessionStart = hardwareState;

            _hardwareState = hardwareState;
        }

        /// <summary>
        /// 添加输入的位置。
        /// </summary>
        /// <param name="gnssPosition">GPS实例，包含位置及偏差</param>
        public bool AddInputPosition(GnssPosition gnssPosition)
        {
            // Needs a current construction from StartAveragePoint or StartTrack. Unlike
            // positionSource_NewPosition, this skips the antenna checks, storage and the
            // needed-count update. It does not notify active geometries and does not raise
            // PositionLogged.
            bool result = CurrentGnssConstruction.AddInputPosition(gnssPosition);

            if (PositionLoggedPositionEvent != null)
                PositionLoggedPositionEvent(gnssPosition);

            return result;
        }

        public int NotInFeaturePositionInterval
        {
            get
            {
                return _notInFeaturePostionInterval;
            }
            set
            {
                _notInFeaturePostionInterval = value;
            }
        }

        public IPositionSource PositionSource
        {
            get
            {
                return _positionSource;
            }
            set
            {
                // Both handlers move from the old source to the new one, so only the new source
                // feeds this manager.
                _positionSource.NewPosition -= new NewPositionEventHandler(positionSource_NewPosition);
                _positionSource.HardwareStateChanged -= new HardwareStateChangedEventHandler(positionSource_HardwareStateChanged);

                _positionSource = value;

                _positionSource.NewPosition += new NewPositionEventHandler(positionSource_NewPosition);
                _positionSource.HardwareStateChanged += new HardwareStateChangedEventHandler(positionSource_HardwareStateChanged);
            }
        }
        #endregion

        #region capture processing
        public double? RequiredAccuracy
        {
            get { return _requiredAccuracy; }
            set
            {
                _requiredAccuracy = value;
                // The running construction gets the new value at once, but an existing
                // PositionsNeededCalculator keeps the value it was created with.
                if (_currentGnssConstruction != null)
                    _currentGnssConstruction.RequiredAccuracy = _requiredAccuracy;
            }
        }

        public AccuracyType AccuracyType
        {
            get { return _accuracyType; }
            // StartGnssLogging and StopGnssLogging overwrite this value.
            set { _accuracyType = value; }
        }

        public int PositionsInCurrentGnssConstruction
        {
            get
            {
                if (_currentGnssConstruction == null)
                    return 0;
                else
                    return _currentGnssConstruction.InputPositions.Count;
            }
        }

        public CaptureGeometry StartGeometryCapture(GeometryType geometryType)
        {
            // The geometry keeps a reference to this manager and reaches the shared construction
            // through the internal Start and End methods below.
            CaptureGeometry captureGeometry = new CaptureGeometry(this, geometryType, _requiredAccuracy);
            // The handler removes the geometry from _openGeometries when it ends.
            captureGeometry.Ended += new EventHandler(captureGeometry_Ended);
            _openGeometries.Add(captureGeometry);

            if (GeometryCaptureStartedEvent != null)
                GeometryCaptureStartedEvent(captureGeometry);

            return captureGeometry;
        }

        public List<CaptureGeometry> OpenGeometries
        {
            get { return _openGeometries; }
        }
        #endregion

        #region internal CaptureGeometry implementation
        public GNSSConstruction CurrentGnssConstruction
        {
            get { return _currentGnssConstruction; }
        }
        /// <summary>
        /// Returns null with no construction, true for an averaged point and false for a track.
        /// </summary>
        public bool? IsStationary
        {
            get
            {
                if (_currentGnssConstruction == null)
                    return null;
                else
                    return _currentGnssConstruction is AveragePointConstruction;
            }
        }

        internal AveragePointConstruction StartAveragePoint(CaptureGeometry caller)
        {
            // Points and tracks are mutually exclusive; this check runs before the caller is
            // added.
            if (_currentGnssConstruction is TrackConstruction)
                throw new Exception("Attempt to start a point while a track is still active");

            _activeGeometries.Add(caller);

            // A second geometry that starts a point shares the running construction instead of
            // replacing it.
            if (_currentGnssConstruction is AveragePointConstruction)
                return _currentGnssConstruction as AveragePointConstruction;

            AveragePointConstruction averagePoint = new AveragePointConstruction(_requiredAccuracy, _accuracyType);
            // The calculator is seeded with the accuracy of the last accepted position. Reading
            // PositionsNeeded here fixes its first count, which later positions then smooth.
            _positionsNeededCalculator = new PositionsNeededCalculator(_requiredAccuracy, _lastPositionAccuracy, _positionSource.IsReceiverSiRF);
            averagePoint.GoodPositionsNeeded = _positionsNeededCalculator.PositionsNeeded;
            _currentGnssConstruction = averagePoint;
            return averagePoint;
        }

        internal void EndAveragePoint()
        {
            // Ending the point notifies every attached geometry and then detaches them, so none of
            // them stays linked to a finished construction.
            if (!(_currentGnssConstruction != null && _currentGnssConstruction is AveragePointConstruction))
                throw new Exception("Attempt to end a point when no point is active");

            _currentGnssConstruction.End();
            _currentGnssConstruction = null;
            _positionsNeededCalculator = null;
            foreach (CaptureGeometry captureGeometry in _activeGeometries)
            {
                captureGeometry.GnssConstructionClosed();
            }
            _activeGeometries.Clear();
        }

        internal TrackConstruction StartTrack(CaptureGeometry caller)
        {
            // Mirror of StartAveragePoint: a running track is shared, and a running point blocks a
            // new track.
            if (_currentGnssConstruction is AveragePointConstruction)
                throw new Exception("Attempt to start a track while a point is still active");

            _activeGeometries.Add(caller);

            if (_currentGnssConstruction is TrackConstruction)
                return _currentGnssConstruction as TrackConstruction;

            TrackConstruction track = new TrackConstruction(_requiredAccuracy, _accuracyType);
            _currentGnssConstruction = track;
            return track;
        }

        internal void EndTrack()
        {
            // Same as EndAveragePoint but with no calculator to clear.
            if (!(_currentGnssConstruction != null && _currentGnssConstruction is TrackConstruction))
                throw new Exception("Attempt to end a track when no track is active");

            _currentGnssConstruction.End();
            _currentGnssConstruction = null;

            foreach (CaptureGeometry captureGeometry in _activeGeometries)
            {
                captureGeometry.GnssConstructionClosed();
            }
            _activeGeometries.Clear();
        }

        internal void RemoveFromActiveList(CaptureGeometry captureGeometry)
        {
            _activeGeometries.Remove(captureGeometry);
            // When the last geometry leaves, the construction ends without GnssConstructionClosed
            // calls. The calculator is left in place until the next StartAveragePoint replaces it.
            if (_activeGeometries.Count == 0
                && _currentGnssConstruction != null)
            {
                _currentGnssConstruction.End();
                _currentGnssConstruction = null;
            }
        }

        private void captureGeometry_Ended(object sender, EventArgs e)
        {
            CaptureGeometry captureGeometry = (CaptureGeometry)sender;
            _openGeometries.Remove(captureGeometry);
        }
        #endregion
    }
}
