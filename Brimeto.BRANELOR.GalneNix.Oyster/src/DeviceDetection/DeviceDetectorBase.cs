/*
 * Runs device detection over a connection by trying a list of recognisers through a state machine.
 * Recognisers are installed while the detector is closed. Open suspends the connection, gives each
 * recogniser the connection, installs its input converters, opens the base device and then queues
 * OnStart on the work queue. StartStateMachine bundles the detector, work queue and recogniser
 * list into a DeviceDetectorStateData, builds a DeviceDetectorContext and runs the first state.
 * Each outcome the context raises suspends the connection and publishes DetectionCompleted with
 * the matching result, and disposal stops the attempt timer and clears the state and the
 * recognisers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    public abstract class DeviceDetectorBase : BasicDeviceBase, IDeviceDetector
    {
        /// <summary>
        /// Publishes the kind of result together with the device info reported by the context.
        /// </summary>
        public virtual event ProtectedEventHandler<DeviceDetectionResult, IDeviceInfo> DetectionCompleted;

        protected List<IDeviceRecogniser> Recognisers { get; private set; }
        
        /// <summary>
        /// Null until StartStateMachine runs, and again after disposal.
        /// </summary>
        private DeviceDetectorContext _context;        
        protected DeviceDetectorContext Context { get { return _context; } }

        public DeviceDetectorBase()
        {
            Recognisers = new List<IDeviceRecogniser>();
        }

        /// <summary>
        /// A null connection or an empty recogniser list returns early without opening the base
        /// device.
        /// </summary>
        public override void Open(IConnection connection)
        {
            if (connection == null)
            {
                return;
            }
            if (Recognisers.Count == 0)
            {
                return;
            }

            // The connection stays suspended while recognisers and converters are wired up;
            // OnStart resumes it later from the work queue.
            connection.Suspend();

            foreach (var recogniser in Recognisers)
            {
                recogniser.SetConnection(connection);
                InstallInputConverters(recogniser.InputConverters);
            }

            base.Open(connection);

            // If the base open did not succeed, OnStart is not queued and the connection remains
            // suspended.
            if (!this.IsOpen)
            {
                return;
            }

            WorkQueue.Enqueue(OnStart);
        }

        public virtual void InstallRecogniser(IDeviceRecogniser recogniser)
        {
            // Recognisers can only be added while closed, and a null one is ignored; OnInstalled
            // runs before the recogniser joins the list.
            if (recogniser == null || this.IsOpen)
            {
                return;
            }
            recogniser.OnInstalled();
            Recognisers.Add(recogniser);
        }

        public virtual void RemoveAllRecognisers()
        {
            // Ignored while open, because the running state data holds this same list.
            if (this.IsOpen)
            {
                return;
            }
            Recognisers.Clear();
        }

        /// <summary>
        /// Alias for Open.
        /// </summary>
        public virtual void Start(IConnection connection)
        {
            this.Open(connection);
        }
 
        protected void InstallInputConverters(ReadOnlyCollection<IBasicInputConverter> converters)
        {
            foreach (IBasicInputConverter input in converters)
            {
                InstallInputConverter(input);
            }
        }

        /// <summary>
        /// Needs a non-empty recogniser list, which Open also requires before it queues OnStart.
        /// </summary>
        protected void StartStateMachine(DeviceDetectorState initialState)
        {
            if (Recognisers.Count == 0)
            {
                throw new InvalidOperationException("No recognisers installed.");
            }

            // The state data gets the detector's own recogniser list, not a copy.
            initialState.Param = new DeviceDetectorStateData(this, WorkQueue, Recognisers);

            _context = new DeviceDetectorContext(initialState);

            // Handlers are attached before the first state runs, so outcomes raised during that
            // first Change are not missed.
            _context.Detected += new ProtectedEventHandler<IDeviceInfo>(OnDetected);
            _context.NotDetected += new ProtectedEventHandler<IDeviceInfo>(OnNotDetected);
            _context.NotSupported += new ProtectedEventHandler<IDeviceInfo>(OnNotSupported);
            _context.FailedFirmwareCheck += new ProtectedEventHandler<IDeviceInfo>(OnFailedFirmwareCheck);
            _context.Aborted += new ProtectedEventHandler<IDeviceInfo>(OnAborted);
            _context.State = initialState;

            // Runs the first state synchronously on the calling thread.
            _context.State.Change(_context);
        }

        protected virtual void OnStart()
        {
            // Resumes the connection suspended in Open; overrides such as DeviceDetector start the
            // state machine before calling this.
            Connection.Resume();
        }

        protected virtual void OnDetected(IDeviceInfo deviceInfo)
        {
            Connection.Suspend();
            if (DetectionCompleted != null)
            {
                DetectionCompleted.Publish(DeviceDetectionResult.Detected, deviceInfo);
            }
        }

        protected virtual void OnNotDetected(IDeviceInfo deviceInfo)
        {
            // The attempts also run out after the connection's idle timeout has closed the detector.
            Connection?.Suspend();
            if (DetectionCompleted != null)
            {
                DetectionCompleted.Publish(DeviceDetectionResult.NotDetected, deviceInfo);
            }
        }

        protected virtual void OnNotSupported(IDeviceInfo deviceInfo)
        {
            Connection.Suspend();
            if (DetectionCompleted != null)
            {
                DetectionCompleted.Publish(DeviceDetectionResult.NotSupported, deviceInfo);
            }
        }

        protected virtual void OnFailedFirmwareCheck(IDeviceInfo deviceInfo)
        {
            Connection.Suspend();
            if (DetectionCompleted != null)
            {
                DetectionCompleted.Publish(DeviceDetectionResult.FirmwareCheckFailed, deviceInfo);
            }
        }

        protected virtual void OnAborted(IDeviceInfo deviceInfo)
        {
            // Aborted is also the outcome of a detached connection, when there is none to suspend.
            Connection?.Suspend();
            if (DetectionCompleted != null)
            {
                DetectionCompleted.Publish(DeviceDetectionResult.Aborted, deviceInfo);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseInternal();                
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Stops the attempt timer first, then changes to a null state and disposes the context; a
        /// detector whose state machine never started only clears its recognisers.
        /// </summary>
        private void CloseInternal()
        {
            if (_context != null)
            {
                _context.StopAttemptTimer();
                _context.Change(null, null);
                _context.Dispose();
                _context = null;
            }
            Recognisers.Clear();
        }
    }


    /// <summary>
    /// State data shared by the states of one detection run: the detector, its work queue, the
    /// recogniser list and the device info being filled in.
    /// </summary>
    public class DeviceDetectorStateData
    {
        public DeviceDetectorBase Detector { get; private set; }

        public WorkQueue WorkQueue { get; private set; }

        public List<IDeviceRecogniser> Recognisers { get; private set; }

        public IDeviceRecogniser CurrentRecogniser { get; private set; }

        public int AttemptsRemaining { get; set; }

        public IDeviceInfo DeviceInfo { get; set; }

        /// <summary>
        /// AttemptsRemaining starts at this value for every new run.
        /// </summary>
        private const int _maxAttempts = 3;

        public DeviceDetectorStateData(DeviceDetectorBase detector, WorkQueue workQueue, List<IDeviceRecogniser> recognisers)
        {
            Detector = detector;
            WorkQueue = workQueue;
            Recognisers = recognisers;
            DeviceInfo = new DeviceInfo();
            AttemptsRemaining = _maxAttempts;
            CurrentRecogniser = null;
        }
    }

    /// <summary>
    /// Base for detection states; Change does the state's work and moves the context on, reading
    /// and passing along Param.
    /// </summary>
    public abstract class DeviceDetectorState
    {
        /// <summary>
        /// Set before Change runs: StartStateMachine sets it for the first state and
        /// StartDetectionState passes it to the next.
        /// </summary>
        public DeviceDetectorStateData Param { get; set; }

        public DeviceDetectorState()
        {
        }

        public DeviceDetectorState(DeviceDetectorStateData stateData)
        {
            Param = stateData;
        }

        public abstract void Change(IDeviceDetectorContext context);

        public virtual void OnFinished()
        {
        }
    }

}
