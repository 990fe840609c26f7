using System;
using System.Collections.ObjectModel;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
    /// <summary>
    /// Shared base for GNSS receivers. Open starts initialisation on the work queue. Configure and
    /// Request pass commands to subclasses through the protected ConfigureData and RequestData
    /// events. The On...Received methods re-broadcast decoded receiver messages to the public
    /// events.
    /// </summary>
    public abstract class GNSSReceiverBase : BasicDeviceBase, IGNSSReceiver, IFrameDevice, IReceiverStatusEvents, IEpochDataEvents, IRealtimeStatusEvents
    {
        #region Public events

        public virtual event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> Initialised;

        public virtual event ProtectedEventHandler InitialiseFailed;

        public virtual event ProtectedEventHandler<IHardwareStatus> HardwareStatusReceived;

        public virtual event ProtectedEventHandler<IWeekTime> WeekTimeReceived;

        public virtual event ProtectedEventHandler<IPositionSolution> PositionSolutionReceived;

        public virtual event ProtectedEventHandler<ITrackingState> TrackingStateReceived;

        public virtual event ProtectedEventHandler<IRTCStatus> RTCStatusReceived;

        public virtual event ProtectedEventHandler<IRTCStatusInternet> InternetStatusReceived;

        public virtual event ProtectedEventHandler<IRTCStatusOmniSTAR> OmniSTARStatusReceived;

        public virtual event ProtectedEventHandler<IRTCStatusSBAS> SBASStatusReceived;

        public virtual event ProtectedEventHandler<IRTCStatusITRFEpoch> ITRFEpochStatusReceived;

        public virtual event ProtectedEventHandler<ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>> RTXSubscriptionStatusReceived;
        #endregion

        #region Protected events
        /// <summary>
        /// Raised for every Configure call. A subclass subscribes to this to encode and transmit
        /// the command. With no subscriber, the command goes nowhere.
        /// </summary>
        protected virtual event ProtectedEventHandler<IGNSSSendData> ConfigureData;

        /// <summary>
        /// Raised for every Request call. A subclass subscribes to this to encode and transmit the
        /// request.
        /// </summary>
        protected virtual event ProtectedEventHandler<IGNSSRequest> RequestData;
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Open a connection to the GNSS receiver
        /// </summary>
        /// <param name="connection">A connection to the GNSS receiver</param>
        public override void Open(IConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("The 'connection' parameter is null");
            }

            // Suspend before base.Open so that no receiver data is read or decoded until the
            // queued OnInitialise resumes the link. Moving this after base.Open would let incoming
            // data arrive before initialisation starts.
            connection.Suspend();
            base.Open(connection);

            // Initialise the receiver
            WorkQueue.Enqueue(new Action(OnInitialise));
        }

        /// <summary>
        /// Send a Configure command to the GNSS receiver
        /// </summary>
        /// <param name="configData">Command data</param>
        public virtual void Configure(IGNSSSendData configData)
        {
            // WorkQueue is null before Open, and the command is then silently dropped.
            if (WorkQueue == null)
            {
                return;
            }

            // When called from the work queue thread, the command is queued and this returns
            // before it is sent. From any other thread, it is published on the caller's thread.
            if (WorkQueue.IsOnWorkQueueThread)
            {
                WorkQueue.Enqueue(OnConfigure, configData);
            }
            else
            {
                OnConfigure(configData);
            }
        }

        /// <summary>
        /// Send a Configure command to the GNSS receiver
        /// </summary>
        /// <param name="waitEvent">Wait event to be signaled once the command has been sent</param>
        /// <param name="configData">Command data</param>
        public virtual void Configure(EventWaitHandle waitEvent, IGNSSSendData configData)
        {
            // WorkQueue is null before Open, and the command is silently dropped without
            // signalling waitEvent. A caller blocking on it must not wait without a timeout.
            if (WorkQueue == null)
            {
                return;
            }

            // Called from the work queue thread, this returns before the command is sent. Only
            // waitEvent shows when publishing has happened.
            if (WorkQueue.IsOnWorkQueueThread)
            {
                WorkQueue.Enqueue(OnConfigure, waitEvent, configData);
            }
            else
            {
                OnConfigure(waitEvent, configData);
            }
        }

        /// <summary>
        /// Send a Request command to the GNSS receiver
        /// </summary>
        /// <param name="requestData">Command data</param>
        public virtual void Request(IGNSSRequest requestData)
        {
            // WorkQueue is null before Open, and the request is silently dropped.
            if (WorkQueue == null)
            {
                return;
            }

            // Called from the work queue thread, the request is queued instead of published
            // inline.
            if (WorkQueue.IsOnWorkQueueThread)
            {
                WorkQueue.Enqueue(OnRequest, requestData);
            }
            else
            {
                OnRequest(requestData);
            }
        }

        /// <summary>
        /// Send a Request command to the GNSS receiver
        /// </summary>
        /// <param name="waitEvent">Wait event to be signaled once the command has been sent</param>
        /// <param name="requestData">Command data</param>
        public virtual void Request(EventWaitHandle waitEvent, IGNSSRequest requestData)
        {
            // WorkQueue is null before Open, and waitEvent is then never signalled.
            if (WorkQueue == null)
            {
                return;
            }

            // Called from the work queue thread, the request is queued. Only waitEvent shows when
            // it has been published.
            if (WorkQueue.IsOnWorkQueueThread)
            {
                WorkQueue.Enqueue(OnRequest, waitEvent, requestData);
            }
            else
            {
                OnRequest(waitEvent, requestData);
            }
        }
        #endregion

        #region Protected

        /// <summary>
        /// Initialise the GNSS receiver by resuming the open connection
        /// </summary>
        protected virtual void OnInitialise()
        {
            // The connection may have closed between Open and this queued call running. In that
            // case it stays suspended.
            if (Connection.IsOpen)
            {
                Connection.Resume();
            }
        }

        /// <summary>
        /// Send a Configure command to the GNSS receiver
        /// </summary>
        /// <param name="configData">Command data</param>
        protected virtual void OnConfigure(IGNSSSendData configData)
        {
            ProtectedEventHandlerHelper.Publish(ConfigureData, configData);
        }

        /// <summary>
        /// Send a Configure command to the GNSS receiver
        /// </summary>
        /// <param name="waitEvent">Wait event to be signaled once the command has been sent</param>
        /// <param name="configData">Command data</param>
        protected virtual void OnConfigure(EventWaitHandle waitEvent, IGNSSSendData configData)
        {
            // Reset first so that a signal left over from an earlier command cannot release the
            // waiter early. waitEvent must not be null. If publishing throws, Set is never reached
            // and the waiter is not released.
            waitEvent.Reset();
            ProtectedEventHandlerHelper.Publish(ConfigureData, configData);
            waitEvent.Set();
        }

        /// <summary>
        /// Send a Request command to the GNSS receiver
        /// </summary>
        /// <param name="requestData">Command data</param>
        protected virtual void OnRequest(IGNSSRequest requestData)
        {
            // Published on whichever thread Request chose, either the caller's or the work queue.
            ProtectedEventHandlerHelper.Publish(RequestData, requestData);
        }

        /// <summary>
        /// Send a Request command to the GNSS receiver
        /// </summary>
        /// <param name="waitEvent">Wait event to be signaled once the command has been sent</param>
        /// <param name="requestData">Command data</param>
        protected virtual void OnRequest(EventWaitHandle waitEvent, IGNSSRequest requestData)
        {
            // Reset first so that only this request's completion releases the waiter. Set is
            // skipped if publishing throws.
            waitEvent.Reset();
            ProtectedEventHandlerHelper.Publish(RequestData, requestData);
            waitEvent.Set();
        }

        /// <summary>
        /// Left empty so that idle time never acts on the receiver link, which is expected to stay
        /// open.
        /// </summary>
        protected override void OnIdleTimeout()
        {
            // GNSS receiver is expected to be always open
        }

        /// <summary>
        /// Called when the HardwareStatus message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded message data</param>
        protected virtual void OnHardwareStatusReceived(IHardwareStatus data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(HardwareStatusReceived, data);
        }

        /// <summary>
        /// Called when the WeekTime message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded message data</param>
        protected virtual void OnWeekTimeReceived(IWeekTime data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(WeekTimeReceived, data);
        }

        /// <summary>
        /// Called when the PositionSolution message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded message data</param>
        protected virtual void OnPositionSolutionReceived(IPositionSolution data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(PositionSolutionReceived, data);
        }

        /// <summary>
        /// Called when the TrackingState message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded message data</param>
        protected virtual void OnTrackingStateReceived(ITrackingState data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(TrackingStateReceived, data);
        }

        /// <summary>
        /// Called when the RTC status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded RTC status</param>
        protected virtual void OnRTCStatusReceived(IRTCStatus data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(RTCStatusReceived, data);
        }

        /// <summary>
        /// Called when the Internet status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded Internet status</param>
        protected virtual void OnInternetStatusReceived(IRTCStatusInternet data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(InternetStatusReceived, data);
        }

        /// <summary>
        /// Called when the OmniSTAR status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded OmniSTAR status</param>
        protected virtual void OnOmniSTARStatusReceived(IRTCStatusOmniSTAR data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(OmniSTARStatusReceived, data);
        }

        /// <summary>
        /// Called when the SBAS status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded SBAS status</param>
        protected virtual void OnSBASStatusReceived(IRTCStatusSBAS data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(SBASStatusReceived, data);
        }

        /// <summary>
        /// Called when the ITRF Epoch status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded ITRF Epoch status</param>
        protected virtual void OnITRFEpochStatusReceived(IRTCStatusITRFEpoch data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(ITRFEpochStatusReceived, data);
        }

        /// <summary>
        /// Called when the RTX subscription status message has been received and decoded
        /// </summary>
        /// <param name="data">Decoded RTX subscription status</param>
        protected virtual void OnRTXSubscriptionStatusReceived(ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> data)
        {
            // Raise an event with the received message
            ProtectedEventHandlerHelper.Publish(RTXSubscriptionStatusReceived, data);
        }

        /// <summary>
        /// Events can only be raised by their declaring class. Subclasses call this once their
        /// initialisation has finished and the receiver's info and capabilities are known.
        /// </summary>
        protected void PublishInitialised(IReceiverInfo info, IReceiverCapabilities capabilities)
        {
            ProtectedEventHandlerHelper.Publish(Initialised, info, capabilities);
        }

        /// <summary>
        /// Subclasses call this when initialisation cannot complete. InitialiseFailed carries no
        /// data, so listeners get no reason for the failure.
        /// </summary>
        protected void PublishInitialiseFailed()
        {
            ProtectedEventHandlerHelper.Publish(InitialiseFailed);
        }
        #endregion

        #endregion
    }
}
