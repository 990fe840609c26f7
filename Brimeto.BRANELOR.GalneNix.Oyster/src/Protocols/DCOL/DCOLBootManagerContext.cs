/*
 * Drives a boot sequence by holding one current state object, swapping it through Change, and
 * raising progress events (start, boot phases, login phases, completion, failure) to subscribers.
 * Each state gets a back-reference to this context through Change, so it can publish events, start
 * or stop the one-shot attempt timer, and move to the next state. If the timer fires before it is
 * stopped, the current state is replaced by a timeout state that carries the same parameter data.
 * Change, the timer methods and the timeout handler lock on the instance, so a timer callback
 * cannot run in the middle of a state switch.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Brimeto.BRANELOR.GalneNix.CoralReef;
    using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
    using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL.ReceivedData;
    
    /// <summary>
    /// This is the context of the DCOL boot state machine, that implements the state pattern.
    /// </summary>
    public class DCOLBootManagerContext : IDCOLBootManagerContext, IDisposable
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DCOLBootManagerContext"/> class.
        /// </summary>
        public DCOLBootManagerContext() 
        {
        }
        #endregion

        #region Dispose
        /// <summary>
        /// This method is called by Dispose.  If disposing equals true, 
        /// the method has been called directly or indirectly by a user's code. 
        /// Managed and unmanaged resources must be disposed.
        /// </summary>
        /// <param name="disposing">disposing flag</param> 
        void Dispose(bool disposing)
        {
            // When called with false, nothing is released here.
            if (!disposing)
            {
                return;
            }

            if(_timer != null)
            {
                _timer.Dispose();
                // Clearing the field makes a later StopTimer or a late timeout callback return
                // early instead of touching a disposed timer.
                _timer = null;
            }
        }

        /// <summary>
        /// Releases the resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);        
        }
        #endregion
        
        #region Public Methods
        /// <summary>
        /// Change the state of the boot manager.
        /// </summary>
        /// <param name="newState">The new state.</param>
        /// <param name="param">State parameter data to be used by boot manager states</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Change(DCOLBootManagerState newState, DCOLBootManagerStateData param)
        {
            // The outgoing state gets OnFinished before it is dropped. State is cleared first, so
            // a null newState leaves the machine with no state, and a pending timeout then does
            // nothing.
            if(null != State)
            {
                State.OnFinished();
            }
            State = null;
            if(null == newState)
            {
                return;
            }
            // Param and Context are set before State.Change runs, so the new state's entry logic
            // can read its data and call back into this context. Calling Change again from there
            // does not block, because the instance lock can be re-entered by the same thread.
            newState.Param = param;
            newState.Context = this;
            State = newState;
            State.Change();
        }

        public void PublishBootStart()
        {
            ProtectedEventHandlerHelper.Publish(BootStart);
        }

        public void PublishBootPhase1(int portID, IVersionInfo firmwareVersion)
        {
            ProtectedEventHandlerHelper.Publish<int, IVersionInfo, int, IVersionInfo>(BootPhase1, portID, firmwareVersion);
        }

        public void PublishLoginRequiredCheck()
        {
            ProtectedEventHandlerHelper.Publish(LoginRequiredCheck);
        }

        public void PublishLoginPhase1(ushort receiverType)
        {
            ProtectedEventHandlerHelper.Publish<ushort, ushort>(LoginPhase1, receiverType);
        }

        public void PublishLoginPhase2(byte[] challengeData)
        {
            ProtectedEventHandlerHelper.Publish<byte[], byte[]>(LoginPhase2, challengeData);
        }

        public void PublishBootPhase2(Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage> receivedOptionsPages)
        {
            ProtectedEventHandlerHelper.Publish<Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage>, Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage>>(BootPhase2, receivedOptionsPages);
        }

        public void PublishBootPhase3()
        {
            ProtectedEventHandlerHelper.Publish(BootPhase3);
        }

        public void PublishBootComplete(IReceiverInfo info, IReceiverCapabilities capabilities)
        {
            ProtectedEventHandlerHelper.Publish<IReceiverInfo, IReceiverCapabilities, IReceiverInfo, IReceiverCapabilities>(BootComplete, info, capabilities);
        }

        public void PublishBootFailed()
        {
            ProtectedEventHandlerHelper.Publish(BootFailed);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StartTimer(int timeoutPeriodMS)
        {
            // A one-shot timer fires once after timeoutPeriodMS, because its period is Infinite.
            // The context is passed as the callback state so the static callback can reach this
            // instance.
            _timer = new Timer(BootAttemptExpired, this, timeoutPeriodMS, Timeout.Infinite);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StopTimer()
        {
            if (null == _timer)
            {
                return;
            }
            _timer.Dispose();
            _timer = null;
        }
        #endregion

        #region Private Methods
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnBootAttemptTimeout()
        {
            // The callback runs on a thread-pool thread and may arrive after StopTimer or after
            // the state was cleared. A null timer or state means the attempt is no longer being
            // timed, so nothing happens.
            if (null == _timer || null == State)
            {
                return;
            }
            StopTimer();
            // The timeout state reuses the current state's Param, so it sees the same boot data.
            // Change calls OnFinished on the timed-out state first.
            Change(new DCOLAttemptTimeoutState(), State.Param);
        }

        /// <summary>
        /// Static callback that matches TimerCallback. Its argument is the context handed to the
        /// timer in StartTimer.
        /// </summary>
        private static void BootAttemptExpired(object state)
        {
            if (null == state)
            {
                return;
            }
            ((DCOLBootManagerContext)state).OnBootAttemptTimeout();
        }
        #endregion

        #region Events
        public event ProtectedEventHandler BootStart;
        public event ProtectedEventHandler<int, IVersionInfo> BootPhase1;
        public event ProtectedEventHandler LoginRequiredCheck;
        public event ProtectedEventHandler<ushort> LoginPhase1;
        public event ProtectedEventHandler<byte[]> LoginPhase2;
        public event ProtectedEventHandler<Dictionary<DCOLRetOpt.OptionPageID, DCOLRetOpt.IOptionPage>> BootPhase2;
        public event ProtectedEventHandler BootPhase3;
        public event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> BootComplete;
        public event ProtectedEventHandler BootFailed;
        #endregion
        #region Public Properties
        /// <summary>
        /// Gets or sets the current state object.
        /// </summary>
        public DCOLBootManagerState State { get; set; }
        #endregion

        /// <summary>
        /// Timer for the current boot attempt; it is null when no attempt is being timed.
        /// </summary>
        private Timer _timer;
    }
}
