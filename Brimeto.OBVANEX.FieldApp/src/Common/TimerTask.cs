using System;
using Android.OS;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Runs an action on the UI thread after a delay, once or repeatedly until stopped.
    /// </summary>
    public class TimerTask
    {
        private readonly Handler _handler = new Handler(Looper.MainLooper);
        private readonly int _milliseconds;
        private readonly Action _action;
        private readonly bool _repeating;
        /// <summary>
        /// The same Action instance is posted and removed, so RemoveCallbacks matches the pending
        /// tick.
        /// </summary>
        private readonly Action _tick;
        private bool _running;

        private TimerTask(int milliseconds, Action action, bool repeating)
        {
            _milliseconds = milliseconds;
            _action = action;
            _repeating = repeating;
            _tick = OnTick;
        }

        public static TimerTask CreateTimerTask(int milliseconds, Action action)
        {
            return new TimerTask(milliseconds, action, false);
        }

        public static TimerTask CreateRepeatingTimerTask(int milliseconds, Action action)
        {
            return new TimerTask(milliseconds, action, true);
        }

        public void Start()
        {
            // Starting again cancels any pending tick, so at most one is ever queued.
            Stop();
            _running = true;
            _handler.PostDelayed(_tick, _milliseconds);
        }

        public void Stop()
        {
            _running = false;
            _handler.RemoveCallbacks(_tick);
        }

        private void OnTick()
        {
            // A tick that still runs after Stop does nothing.
            if (!_running)
            {
                return;
            }
            if (_repeating)
            {
                // Queued before the action, so an action that calls Stop cancels it. The interval
                // counts from the start of this tick.
                _handler.PostDelayed(_tick, _milliseconds);
            }
            else
            {
                _running = false;
            }
            _action();
        }
    }
}
