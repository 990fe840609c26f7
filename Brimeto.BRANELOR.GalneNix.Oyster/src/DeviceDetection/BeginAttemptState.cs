using System.Linq;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>
    /// Starts a detection attempt.
    /// </summary>
    public class BeginAttemptState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<BeginAttemptState>(this).Debug("[BeginAttemptState] Start");

            // Check that the state is still attached
            if (this.Param.Detector.Connection == null)
            {
                // A detached connection is not a normal miss, so it goes through the abort path
                // rather than consuming attempts.
                context.Change(new UnexpectedEndOfConnectionState(), this.Param);
                // Returning here keeps the recogniser loop and timer start below from touching a
                // null connection.
                return;
            }

            // Check for remaining attempts
            if (this.Param.AttemptsRemaining == 0 )
            {
                // Debug
                Log.Instance<BeginAttemptState>(this).Debug("[BeginAttemptState] Stop");

                // Reached when a state starts with zero attempts left; the timeout path normally
                // ends first, so this guards against a zero start value.
                context.Change(new NotDetectedState(), this.Param);
                return;
            }

            // Check for data transmissions
            if (Param.Detector.Connection.CanSendData)
            {
                // Loop through all recognisers
                foreach (IDeviceRecogniser recogniser in this.Param.Recognisers)
                {
                    // Debug
                    Log.Instance<BeginAttemptState>(this).Debug("[BeginDetectionState] Prompting: " + recogniser.Description);

                    // Prompt for device
                    recogniser.PromptDevice();
                }
            }

            // Start attempt timer
            context.StartAttemptTimer(context.State.Param.Recognisers.Min(x => x.MinAttemptTimeMS));

            // Debug
            Log.Instance<BeginAttemptState>(this).Debug("[BeginAttemptState] Stop");
        }
        #endregion
    }

    /// <summary>Started on attempt timeout</summary>
    public class AttemptTimeoutState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<AttemptTimeoutState>(this).Debug("[AttemptTimeoutState] Start");

            // Decrement attempts
            this.Param.AttemptsRemaining -= 1;

            // Check for remaining attempts
            if (this.Param.AttemptsRemaining == 0 )
            {
                // Debug
                Log.Instance<AttemptTimeoutState>(this).Debug("[AttemptTimeoutState] Stop");

                // The count is checked after the decrement, so a start value of 3 gives three
                // timed attempts: 3 to 2, 2 to 1, then 1 to 0 ends here.
                context.Change(new NotDetectedState(), this.Param);
                // Without this return the detector would also begin another attempt after
                // publishing the result.
                return;
            }

            // Debug
            Log.Instance<AttemptTimeoutState>(this).Debug("[AttemptTimeoutState] Stop");

            // Each timeout loops back to begin, which prompts every recogniser again and restarts
            // the timer.
            context.Change(new BeginAttemptState(), this.Param);
        }
        #endregion
    }

    /// <summary>Device detected</summary>
    public class DetectedState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<DetectedState>(this).Debug("[DetectedState] Start");

            // Stop attempt timer
            context.StopAttemptTimer();

            // Publish detection
            context.PublishDetected(context.State.Param.DeviceInfo);

            // Debug
            Log.Instance<DetectedState>(this).Debug("[DetectedState] Stop");
        }
        #endregion
    }

    /// <summary>Device was not detected</summary>
    public class NotDetectedState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<NotDetectedState>(this).Debug("[NotDetectedState] Start");

            // Stop attempt timer
            context.StopAttemptTimer();

            // Publish not detected
            context.PublishNotDetected(context.State.Param.DeviceInfo);

            // Debug
            Log.Instance<NotDetectedState>(this).Debug("[NotDetectedState] Stop");
        }
        #endregion
    }

    /// <summary>Device was not supported</summary>
    public class NotSupportedState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<NotSupportedState>(this).Debug("[NotSupportedState] Start");

            // Stop attempt timer
            context.StopAttemptTimer();

            // Publish not supported
            context.PublishNotSupported(context.State.Param.DeviceInfo);

            // Debug
            Log.Instance<NotSupportedState>(this).Debug("[NotSupportedState] Stop");
        }
        #endregion
    }

    /// <summary>Failed firmware check</summary>
    public class FailedFirmwareCheckState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<FailedFirmwareCheckState>(this).Debug("[FailedFirmwareCheckState] Start");

            // Stop attempt timer
            context.StopAttemptTimer();

            // Publish failed firmware check
            context.PublishFailedFirmwareCheck(context.State.Param.DeviceInfo);

            // Debug
            Log.Instance<FailedFirmwareCheckState>(this).Debug("[FailedFirmwareCheckState] Stop");
        }
        #endregion
    }

    /// <summary>Device detection was aborted</summary>
    public class AbortedState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<AbortedState>(this).Debug("[AbortedState] Start");

            // Stop attempt timer
            context.StopAttemptTimer();

            // Publish aborted
            context.PublishAborted(context.State.Param.DeviceInfo);

            // Debug
            Log.Instance<AbortedState>(this).Debug("[AbortedState] Stop");
        }
        #endregion
    }

    /// <summary>Unexpected EndOfConnectionState</summary>
    public class UnexpectedEndOfConnectionState : DeviceDetectorState
    {
        #region Public Methods
        /// <summary>
        /// Executes the state.
        /// </summary>
        /// <param name="context">Device detector context</param>
        public override void Change(IDeviceDetectorContext context)
        {
            // Debug
            Log.Instance<UnexpectedEndOfConnectionState>(this).Debug("[UnexpectedEndOfConnectionState] Start");
            // This state publishes nothing itself; the detector's outcome is reported as aborted.
            Log.Instance<UnexpectedEndOfConnectionState>(this).Debug("[UnexpectedEndOfConnectionState] Stop");
            // Passing the same Param keeps the device info that the aborted state publishes.
            context.Change(new AbortedState(), this.Param);
        }
        #endregion
    }
}
