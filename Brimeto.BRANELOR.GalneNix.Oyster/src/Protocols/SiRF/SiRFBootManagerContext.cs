/*
 * Tracks the current state of a SiRF receiver boot sequence, lets states hand control to one
 * another, and raises boot progress events for them. A state calls Change to move to the next one.
 * The outgoing state is told it has finished before the incoming state gets Param and Context and
 * starts. A one-shot timer bounds each attempt; on expiry it switches to SiRFAttemptTimeoutState,
 * passing on the current state's Param. Dispose stops the timer.
 */
using System;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFBootManagerContext : ISiRFBootManagerContext, IDisposable
    {
        public event ProtectedEventHandler BootStart;
        public event ProtectedEventHandler BootPhase1;
        public event ProtectedEventHandler< string > BootPhase2;
        public event ProtectedEventHandler< IReceiverInfo, IReceiverCapabilities > BootComplete;
        public event ProtectedEventHandler BootFailed;

        private Timer _bootAttemptTimer;
        
        public SiRFBootManagerState State { get; set; }

        public SiRFBootManagerContext( )
        {
        }

        /// <summary>
        /// State is cleared before the null check, so passing null ends the sequence with no
        /// current state. The new state gets Param and Context before its own Change runs, so it
        /// can read them there.
        /// </summary>
        public void Change( SiRFBootManagerState newState, SiRFBootManagerStateData param )
        {
            if( State != null ) State.OnFinished( );
                
            State = null;

            if( newState == null ) return;

            newState.Param = param;
            newState.Context = this;
            State = newState;
            State.Change( );
        }

        public void PublishBootStart( )
        {
            ProtectedEventHandlerHelper.Publish( BootStart );
        }

        public void PublishBootPhase1( )
        {
            ProtectedEventHandlerHelper.Publish( BootPhase1 );
        }

        public void PublishBootPhase2( string chipset )
        {
            ProtectedEventHandlerHelper.Publish( BootPhase2, chipset );
        }

        public void PublishBootComplete( IReceiverInfo info, IReceiverCapabilities capabilities )
        {
            ProtectedEventHandlerHelper.Publish( BootComplete, info, capabilities );
        }

        public void PublishBootFailed( )
        {
            ProtectedEventHandlerHelper.Publish( BootFailed );
        }

        public void Dispose( )
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        public void StartAttemptTimer( int timeoutPeriod )
        {
            // Due time is timeoutPeriod milliseconds and the period is Infinite, so the callback
            // fires once, on a thread pool thread.
            _bootAttemptTimer = new Timer( BootAttemptExpired, this, timeoutPeriod, Timeout.Infinite );
        }

        public void StopAttemptTimer( )
        {
            if( _bootAttemptTimer == null ) return;

            _bootAttemptTimer.Dispose( );
            _bootAttemptTimer = null;
        }

        private void OnBootAttemptTimeout( )
        {
            StopAttemptTimer( );
            // The timeout state receives the same data the expired state held.
            this.Change( new SiRFAttemptTimeoutState( ), State.Param );
        }

        private static void BootAttemptExpired( object state )
        {
            if( state == null ) return;
            
            // This is the context passed as the timer's state argument in StartAttemptTimer.
            var manager = ( SiRFBootManagerContext ) state;
            manager.OnBootAttemptTimeout( );
        }

        private void Dispose( bool disposing )
        {
            // With disposing false, nothing is released.
            if( !disposing ) return;
            
            StopAttemptTimer( );
        }
    }
}
