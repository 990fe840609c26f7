/*
 * DeviceDetector starts the detection state machine with StartDetectionState before the base
 * OnStart resumes the connection. That first state logs each installed recogniser's description
 * and then hands the shared state data on to a BeginAttemptState through the context.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    public class DeviceDetector : DeviceDetectorBase
    {
        public DeviceDetector() : base()
        {
        }

        #region event handlers
        protected override void OnStart()
        {
            StartStateMachine(new StartDetectionState());

            base.OnStart();
        }
        #endregion
    }

    public class StartDetectionState : DeviceDetectorState
    {

        public override void Change(IDeviceDetectorContext context)
        {
            Log.Instance<StartDetectionState>(this).Debug("[StartDetectionState] Start");

            Log.Instance<StartDetectionState>(this).Debug("[StartDetectionState] Installed Recognisers:");
            foreach (var recogniser in Param.Recognisers)
            {
                Log.Instance<StartDetectionState>(this).Debug("[StartDetectionState] " + recogniser.Description);
            }
            
            Log.Instance<StartDetectionState>(this).Debug("[StartDetectionState] Stop");

            // The same state data is passed on, carrying attempts and device info into the next
            // state.
            context.Change(new BeginAttemptState(), Param);
        }
    }
}
