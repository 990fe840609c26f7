/*
 * Sends configuration and control messages to a SiRF receiver over a connection, in step with a
 * boot sequence. OnBootStart clears the boot-complete flag and polls the software version, and
 * OnBootPhase1 polls navigation parameters. OnBootPhase2 configures a GSW3 chipset, and
 * OnBootComplete sends static navigation before setting the flag. Configure and request calls are
 * moved onto the work queue thread. Configuration that arrives before boot completes is held in a
 * queue and replayed through the work queue at boot completion, while early requests are dropped.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;

using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF.SendData;


using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

#endregion Using Directives

namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.SiRF
{
    public class SiRFOutputBuilder : GNSSOutputBuilderBase
    {
        #region Constructors

        public SiRFOutputBuilder( WorkQueue workQueue, IConnection connection )
            : base( connection )
        {
            BootCompleteEvent = new System.Threading.ManualResetEvent( false );
            DeferQueueAccess = new System.Threading.ManualResetEvent( true );
            DeferQueue = new Queue<IGNSSSendData>();
        }

        #endregion Constructors

        #region GNSSOutputBuilderBase methods

        public void OnBootStart()
        {
            // Clearing the flag makes configuration calls defer and requests return until
            // OnBootComplete sets it again.
            BootCompleteEvent.Reset();

            SendData( new SendData.SiRFPollSoftwareVersion() );
        }

        public void OnBootPhase1()
        {
            SendData( new SendData.SiRFPollNavigationParameters() );
        }

        public void OnBootPhase2( string chipset )
        {
            // A chipset other than GSW3 gets no phase-two setup.
            if( chipset != "GSW3" )
                return;
                       
            SiRFTransaction transaction = new SiRFTransaction();

            // Reset and DGPS source
            transaction.Enqueue( new SiRFInitialiseDataSource( 0, 0, 0, 0, 0, 0, 12, 136 ) );
            transaction.Enqueue( new SiRFNavigationDGPSSource( 1 ) );

            // SBAS settings
            transaction.Enqueue( new SiRFSetSBASParameters( 0, 1, 1 ) );

            // Configure messages
            transaction.Enqueue( new SiRFSetMessageRate( 0, (Byte)SiRFReceivedDataID.ClockStatus, 1 ) );
            transaction.Enqueue( new SiRFSetMessageRate( 0, (Byte)SiRFReceivedDataID.NavigationMeasurement, 1 ) );
            transaction.Enqueue( new SiRFSetMessageRate( 0, (Byte)SiRFReceivedDataID.NavigationDGPS, 1 ) );
            transaction.Enqueue( new SiRFPollSoftwareVersion() );

            // The transaction carries the data source initialisation, the DGPS source, the SBAS
            // settings, a rate of 1 for clock status, navigation measurement and navigation DGPS,
            // and a second software version poll.
            SendData( transaction );
        }

        public void OnBootComplete( IReceiverInfo info, IReceiverCapabilities capabilities )
        {
            SiRFTransaction transaction = new SiRFTransaction();
            transaction.Enqueue( new SiRFStaticNavigation( 0 ) );
            SendData( transaction );

            // The deferred settings are only re-enqueued here. Each one later runs OnConfigure
            // again, which sends it only if it sees the flag set and defers it otherwise.
            ProcessDeferQueue();
            BootCompleteEvent.Set();
        }

        protected override void OnConfigure( IGNSSSendData settings )
        {
            // Calls from other threads are re-queued to the work queue and handled there.
            if( !WorkQueue.IsOnWorkQueueThread )
            {
                WorkQueue.Enqueue( this.OnConfigure, settings );
                return;
            }

            // WaitOne with a zero timeout only tests the flag, without blocking.
            if( !BootCompleteEvent.WaitOne( 0, false ) )
            {
                DeferUntilBooted( settings );
                return;
            }

            SiRFTransaction transaction = new SiRFTransaction();
            switch( settings.ID )
            {
                default:
                    // Placeholder - no known messages used at this time
                    break;
            }

            SendData( transaction );
        }

        protected override void OnRequest( IGNSSRequest request )
        {
            if( !WorkQueue.IsOnWorkQueueThread )
            {
                WorkQueue.Enqueue( this.OnRequest, request );
                return;
            }

            // Requests are acted on only once boot is complete; before then they return
            // without sending.
            if( !BootCompleteEvent.WaitOne( 0, false ) )
            {
                return;
            }

            SiRFTransaction transaction = new SiRFTransaction();
            switch( request.RequestID )
            {
                case GNSSRequestID.None:
                    break;

                case GNSSRequestID.PowerDown:
                    break;

                case GNSSRequestID.ResetReceiver:
                    transaction.Enqueue( new SendData.SiRFInitialiseDataSource( 0, 0, 0, 0, 0, 0, 12, 136 ) );
                    break;
            }

            SendData( transaction );
        }

        #endregion GNSSOutputBuilderBase methods

        #region Deferal

        protected void DeferUntilBooted( IGNSSSendData settings )
        {
            // DeferQueueAccess acts as a non-blocking lock: when it is clear the queue is busy, so
            // the settings go back to the work queue to retry through OnConfigure.
            if( !DeferQueueAccess.WaitOne( 0, false ) )
            {
                WorkQueue.Enqueue( this.OnConfigure, settings );
                return;
            }

            DeferQueueAccess.Reset();
            DeferQueue.Enqueue( settings );
            DeferQueueAccess.Set();
        }

        protected void ProcessDeferQueue()
        {
            IGNSSSendData settings = null;

            // Clearing the flag while draining makes concurrent DeferUntilBooted calls retry
            // through the work queue instead of touching the queue.
            DeferQueueAccess.Reset();
            while( DeferQueue.Count != 0 )
            {
                settings = DeferQueue.Dequeue();
                WorkQueue.Enqueue( this.OnConfigure, settings );
            }

            DeferQueueAccess.Set();
        }

        /// <summary>
        /// BootCompleteEvent starts unset, so nothing is configured before boot completes;
        /// DeferQueueAccess starts set, meaning the queue is free.
        /// </summary>
        System.Threading.EventWaitHandle BootCompleteEvent { get; set; }
        System.Threading.EventWaitHandle DeferQueueAccess { get; set; }
        Queue<IGNSSSendData> DeferQueue { get; set; }
        #endregion Deferal
    }
}
