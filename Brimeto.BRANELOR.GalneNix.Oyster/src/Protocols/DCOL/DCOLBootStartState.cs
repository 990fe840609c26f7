/*
 * Runs one boot attempt: while attempts remain it uses one up, listens for received data, starts a
 * 5000 timer and publishes a boot start. Once none remain, it moves to the failed state. A
 * BreakRet reply records its break info and moves on to phase 1, and OnFinished undoes the
 * listener and timer.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    // Initial state, transitions to other boot states
    public class DCOLBootStartState : DCOLBootManagerState
    {
        public override void Change()
        {
            Log.Instance(this).Debug("[DCOLBootStartState] Start");
            // The check comes before the decrement, so with 1 remaining this attempt runs and
            // leaves 0, and the next entry fails.
            if (Param.BootAttemptsRemaining == 0)
            {
                Log.Instance(this).Debug("[DCOLBootStartState] All attempts exhausted");
                Context.Change(new DCOLBootFailedState(), Param);
                return;
            }

            Param.BootAttemptsRemaining -= 1;
            Log.Instance(this).DebugFormat("[DCOLBootStartState] Attempts remaining: {0}",
                Param.BootAttemptsRemaining);
            // OnFinished removes this same handler, so a later state gets no replies through it.
            Context.State.Param.BootManager.DataReceived += OnDataReceived;
            Context.StartTimer(5000);
            Context.PublishBootStart();
        }

        public override void OnFinished()
        {
            Context.StopTimer();
            Context.State.Param.BootManager.DataReceived -= OnDataReceived;
            Log.Instance(this).Debug("[DCOLBootStartState] Stop");
        }

        private void OnDataReceived(IDCOLReceivedData receivedData)
        {
            switch (receivedData.ID)
            {
                case ReceivedData.DCOLReceivedDataID.BreakRet:
                    Context.State.Param.BreakInfo = new DCOLBreakInfo(((ReceivedData.DCOLBreakRet)receivedData).Data);
                    Context.Change(new DCOLBootPhase1State(), Param);
                    break;
                case ReceivedData.DCOLReceivedDataID.ACK:
                    // Ignore this
                    break;
                default:
                    break;
            }
        }
    }
}
