using System;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Runs actions on the main (UI) thread.
    /// </summary>
    public interface IMainThreadInvoker
    {
        /// <summary>
        /// Queues an action to be run on the main thread without waiting for it.
        /// </summary>
        /// <param name="action">The action.</param>
        void BeginInvokeOnMainThread(Action action);

        /// <summary>
        /// Runs an action on the main thread.
        /// </summary>
        /// <param name="action">The action.</param>
        void InvokeOnMainThread(Action action);

        /// <summary>
        /// Tells the invoker that the application is exiting.
        /// </summary>
        void AppIsExiting();
    }
}
