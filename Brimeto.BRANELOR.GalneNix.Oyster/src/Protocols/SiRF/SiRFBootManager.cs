/*
 * Runs a SiRF receiver boot sequence by creating a context, subscribing to its boot events and
 * entering a start state, then re-raising each context event on this manager's own events. Start
 * must come first: it builds the context that Stop and Dispose act on. Stop only detaches the
 * handlers and drops the reference, while Dispose also disposes the context.
 */
using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFBootManager : IDisposable
    {

        public event ProtectedEventHandler BootStart;
        public event ProtectedEventHandler BootPhase1;
        public event ProtectedEventHandler<string> BootPhase2;
        public event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> BootComplete;
        public event ProtectedEventHandler BootFailed;

        public event ProtectedEventHandler<ISiRFReceivedData> DataReceived;

        /// <summary>
        /// Null before Start and after Stop or Dispose; both of those check it and return early, so
        /// calling them without a running boot does nothing.
        /// </summary>
        private SiRFBootManagerContext Context { get; set; }

        public void Start()
        {
            SiRFBootManagerState state = new SiRFBootStartState();
            // Each Start call builds a fresh context, so a second call leaves this manager
            // listening to the new one.
            this.Context = new SiRFBootManagerContext();
            // Handlers are attached before Change so that any event the context raises while
            // entering the start state is already forwarded.
            this.Context.BootStart += this.OnBootStart;
            this.Context.BootPhase1 += this.OnBootPhase1;
            this.Context.BootPhase2 += this.OnBootPhase2;
            this.Context.BootComplete += this.OnBootComplete;
            this.Context.BootFailed += this.OnBootFailed;
            
            SiRFBootManagerStateData stateData = new SiRFBootManagerStateData();
            // The state data carries a reference back to this manager, which gives the states
            // access to it.
            stateData.BootManager = this;
            this.Context.Change( state, stateData );
        }

        public void Stop()
        {
            if ( this.Context == null)
            {
                return;
            }
            // With these removed, later context events no longer reach this manager's subscribers.
            this.Context.BootFailed -= this.OnBootFailed;
            this.Context.BootComplete -= this.OnBootComplete;
            this.Context.BootPhase2 -= this.OnBootPhase2;
            this.Context.BootPhase1 -= this.OnBootPhase1;
            this.Context.BootStart -= this.OnBootStart;
            this.Context = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #region HandleEvent Operations

        public void OnBootStart()
        {
            ProtectedEventHandlerHelper.Publish(this.BootStart);
        }

        public void OnBootPhase1()
        {
            ProtectedEventHandlerHelper.Publish(this.BootPhase1);
        }

        public void OnBootPhase2(string deviceID)
        {
            ProtectedEventHandlerHelper.Publish(this.BootPhase2, deviceID);
        }

        public void OnBootComplete( IReceiverInfo info, IReceiverCapabilities capabilities )
        {
            ProtectedEventHandlerHelper.Publish(this.BootComplete, info, capabilities);
        }

        public void OnBootFailed()
        {
            ProtectedEventHandlerHelper.Publish(this.BootFailed);
        }

        /// <summary>
        /// Start does not wire this to the context, so DataReceived fires only when this method is
        /// called directly.
        /// </summary>
        public void OnDataReceived( ISiRFReceivedData receivedData)
        {
            ProtectedEventHandlerHelper.Publish<ISiRFReceivedData>(this.DataReceived, receivedData);
        }

        #endregion

        private void Dispose( bool disposing )
        {
            // Only a true argument does any work, and the public Dispose always passes true.
            if ( !disposing )
            {
                return;
            }
            if ( this.Context != null )
            {
                this.Context.Dispose();
                this.Context = null;
            }
        }
    }
}
