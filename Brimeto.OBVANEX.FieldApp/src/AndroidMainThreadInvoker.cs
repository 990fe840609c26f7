using Android.OS;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Marshals work onto the thread whose looper the Handler was created on.
    /// </summary>
    public class AndroidMainThreadInvoker : IMainThreadInvoker
    {
        private Handler _handler = new Handler();

        /// <summary>
        /// Begins an action that will occur on main thread as soon as possible.
        /// </summary>
        /// <param name="action">Action to occur on main thread</param>
        public void BeginInvokeOnMainThread(System.Action action)
        {
            if (!_appIsExiting)
            {
                _handler.Post(action);
            }
        }

        /// <summary>
        /// Runs an action on the main thread. Will wait until complete.
        /// </summary>
        /// <param name="action">The action to occur.</param>
        public void InvokeOnMainThread(System.Action action)
        {
            if (!_appIsExiting)
            {
                // Blocks the caller until the action runs. Calling this from the main thread
                // deadlocks.
                System.Threading.ManualResetEvent readyEvent = new System.Threading.ManualResetEvent(false);
                _handler.Post(() =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        readyEvent.Set();
                    }
                });
                readyEvent.WaitOne();
            }
        }

        /// <summary>
        /// Tells the invoker that the app is exiting.
        /// </summary>
        public void AppIsExiting()
        {
            // Actions posted before this call still run; only new requests are dropped.
            _appIsExiting = true;
        }

        private bool _appIsExiting;
    }
}
