/*
 * Caches the latest receiver identity, status and solution reports from a GNSS engine and relays
 * each one to subscribers through events. Subclasses feed data in by calling the protected On...
 * methods. Each On... method stores its argument in the matching public property and then calls
 * the matching Publish... method, which drops null values and raises the event. Because the
 * property is assigned first, a handler that reads the property sees the value it was just passed.
 * Connection state is tracked in IsConnected, which OnConnected and OnDisconnected change before
 * raising their events.
 */
using System;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// Abstract base that holds one cached property and one event per kind of report; concrete
    /// engines supply the data by calling the On... methods below.
    /// </summary>
    public abstract class GNSSEngineCoreBase : IGNSSEngineCore,
		GNSS.ReceivedData.IReceiverStatusEvents,
    	GNSS.ReceivedData.IEpochDataEvents,
    	GNSS.RTC.ReceivedData.IRealtimeStatusEvents
    {
		#region public event Connected

		/// <summary>
		/// Raised only when both the receiver info and the capabilities are non-null, because
		/// PublishConnected returns early otherwise.
		/// </summary>
		public event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> Connected;

		#endregion

		#region public event Disconnected

		public event ProtectedEventHandler<DisconnectedReason> Disconnected;

        #endregion

        #region public event HardwareStatus

		public event ProtectedEventHandler<IHardwareStatus> HardwareStatusReceived;

        #endregion

        #region public event WeekTimeReceived

		public event ProtectedEventHandler<IWeekTime> WeekTimeReceived;

        #endregion

        #region public event TrackingStateReceived

		public event ProtectedEventHandler<ITrackingState> TrackingStateReceived;

        #endregion

        #region public event PositionSolutionReceived

		public event ProtectedEventHandler<IPositionSolution> PositionSolutionReceived;

        #endregion

        #region public event RTCStatusReceived

		public event ProtectedEventHandler<IRTCStatus> RTCStatusReceived;

        #endregion

        #region public event InternetStatusReceived

		public event ProtectedEventHandler<IRTCStatusInternet> InternetStatusReceived;

        #endregion

        #region public event OmniSTARStatusReceived

		public event ProtectedEventHandler<IRTCStatusOmniSTAR> OmniSTARStatusReceived;

        #endregion

        #region public event SBASStatusReceived

		public event ProtectedEventHandler<IRTCStatusSBAS> SBASStatusReceived;

        #endregion

        #region public event ITRFEpochStatusReceived

		public event ProtectedEventHandler<IRTCStatusITRFEpoch> ITRFEpochStatusReceived;

        #endregion

        #region public event RTXSubscriptionStatusReceived

		/// <summary>
		/// Delivers the whole per-RTXType subscription map in a single event rather than one event
		/// per entry.
		/// </summary>
		public event ProtectedEventHandler<ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription>> RTXSubscriptionStatusReceived;

		#endregion

		#region Properties

		/// <summary>
		/// Realtime settings to send to the engine
		/// </summary>
        public virtual IRealtimeSettings RealtimeSettings { 
            get {
                return _realtimeSettings;
            } set
            {
                // The base setter always throws, so any subclass that accepts settings must
                // override this property. Assigning _realtimeSettings is what makes the base
                // getter return a value.
                throw new NotImplementedException("Only for subclasses which implement IGNSSEngine");
            } 
        }
		/// <summary>
		/// Backing value for the base RealtimeSettings getter. It stays null until a subclass
		/// assigns it.
		/// </summary>
		protected IRealtimeSettings _realtimeSettings;

        /// <summary>
        /// Set to true by OnConnected and to false by OnDisconnected; it is false until the first
        /// connection.
        /// </summary>
        public bool IsConnected { get; protected set; }
		
		/// <summary>
		/// ReceiverInfo and ReceiverCapabilities are written only by OnConnected. OnDisconnected
		/// does not clear them, so they keep the last connection's values.
		/// </summary>
		public IReceiverInfo ReceiverInfo { get; protected set; }

		public IReceiverCapabilities ReceiverCapabilities { get; protected set; }

		public IHardwareStatus HardwareStatus { get; protected set; }

		public IWeekTime WeekTime { get; protected set; }
				
		public ITrackingState TrackingState { get; protected set; }

		public IPositionSolution PositionSolution { get; protected set; }

		public IRTCStatus RTCStatus { get; protected set; }

		public IRTCStatusInternet InternetStatus { get; protected set; }

		public IRTCStatusOmniSTAR OmniSTARStatus { get; protected set; }

		public IRTCStatusSBAS SBASStatus { get; protected set; }

		public IRTCStatusITRFEpoch ITRFEpochStatus { get; protected set; }

        public ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> RTXSubscriptionStatus { get; protected set; }

		#endregion

		/// <summary>
		/// A connection is reported only when both values are present; if either is null,
		/// subscribers get no Connected event.
		/// </summary>
		protected void PublishConnected(IReceiverInfo info, IReceiverCapabilities capabilities)
		{
			if(info == null || capabilities == null)
				return;
			// Handlers that run here already see IsConnected as true and the new ReceiverInfo in
			// place, because OnConnected sets them before this call.
			Connected.Publish(info, capabilities);
		}

		/// <summary>
		/// Unlike the other Publish methods, this one has no guard, so every reason passed in is
		/// forwarded.
		/// </summary>
		protected void PublishDisconnected(DisconnectedReason reason)
		{
			Disconnected.Publish(reason);
		}

		/// <summary>
		/// The Publish methods from here on share one pattern: a null report is silently skipped,
		/// and anything else is passed unchanged to its event.
		/// </summary>
		protected void PublishHardwareStatusReceived(IHardwareStatus hardwareStatus)
		{
			if(hardwareStatus == null)
				return;
			HardwareStatusReceived.Publish(hardwareStatus);
		}

		protected void PublishWeekTimeReceived(IWeekTime weekTime)
		{
			if(weekTime == null)
				return;
			WeekTimeReceived.Publish(weekTime);
		}

		protected void PublishTrackingStateReceived(ITrackingState trackingState)
		{
			if(trackingState == null)
				return;
			TrackingStateReceived.Publish(trackingState);
		}

		protected void PublishPositionSolutionReceived(IPositionSolution posvel)
		{
			if(posvel == null)
				return;
			PositionSolutionReceived.Publish(posvel);
		}

		protected void PublishRTCStatusReceived(IRTCStatus rtcStatus)
		{
			if(rtcStatus == null)
				return;
			RTCStatusReceived.Publish(rtcStatus);
		}

		protected void PublishInternetStatusReceived(IRTCStatusInternet internetStatus)
		{
			if(internetStatus == null)
				return;
			InternetStatusReceived.Publish(internetStatus);
		}

		protected void PublishOmniSTARStatusReceived(IRTCStatusOmniSTAR omniSTARStatus)
		{
			if(omniSTARStatus == null)
				return;
			OmniSTARStatusReceived.Publish(omniSTARStatus);
		}

		protected void PublishSBASStatusReceived(IRTCStatusSBAS sbasStatus)
		{
			if(sbasStatus == null)
				return;
			SBASStatusReceived.Publish(sbasStatus);
		}

		protected void PublishITRFEpochStatusReceived(IRTCStatusITRFEpoch epochStatus)
		{
			if(epochStatus == null)
				return;
			ITRFEpochStatusReceived.Publish(epochStatus);
		}

		protected void PublishRTXSubscriptionStatusReceived(ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> rtxSubscriptionStatus)
		{
			if(rtxSubscriptionStatus == null)
				return;
			RTXSubscriptionStatusReceived.Publish(rtxSubscriptionStatus);
		}

		/// <summary>
		/// Entry point for a subclass when a receiver connects. It updates the cached state first,
		/// so handlers observe a consistent snapshot.
		/// </summary>
		protected virtual void OnConnected(IReceiverInfo info, IReceiverCapabilities capabilities)
		{
			ReceiverInfo = info;
			ReceiverCapabilities = capabilities;
			// IsConnected becomes true even when info or capabilities is null, although in that
			// case no Connected event follows.
			IsConnected = true;
			PublishConnected(info, capabilities);
		}

		/// <summary>
		/// Only IsConnected is reset here. All cached reports keep their last values, so readers
		/// should check IsConnected before trusting them.
		/// </summary>
		protected virtual void OnDisconnected(DisconnectedReason reason)
		{
			IsConnected = false;
			PublishDisconnected(reason);
		}
		
        /// <summary>
        /// From here on, each On... method overwrites its property even with null. For example, a
        /// null hardware status clears HardwareStatus, but subscribers receive no event about the
        /// change.
        /// </summary>
        protected virtual void OnHardwareStatusReceived(IHardwareStatus hardwareStatus)
        {
			HardwareStatus = hardwareStatus;
			PublishHardwareStatusReceived(hardwareStatus);
        }
		protected virtual void OnWeekTimeReceived(IWeekTime weekTime)
        {
            WeekTime = weekTime;
			PublishWeekTimeReceived(weekTime);
        }

		protected virtual void OnTrackingStateReceived(ITrackingState trackingState)
        {
            TrackingState = trackingState;
			PublishTrackingStateReceived(trackingState);
        }

		/// <summary>
		/// The parameter is named differently from its publisher's posvel argument, but the same
		/// object is both cached and published.
		/// </summary>
		protected virtual void OnPositionSolutionReceived(IPositionSolution positionSolution)
        {
			PositionSolution = positionSolution;
			PublishPositionSolutionReceived(positionSolution);
        }

		protected virtual void OnRTCStatusReceived(IRTCStatus rtcStatus)
        {
			RTCStatus = rtcStatus;
			PublishRTCStatusReceived(rtcStatus);
        }

		protected virtual void OnInternetStatusReceived(IRTCStatusInternet internetStatus)
        {
			InternetStatus = internetStatus;
			PublishInternetStatusReceived(internetStatus);
        }

		protected virtual void OnOmniSTARStatusReceived(IRTCStatusOmniSTAR omnistarStatus)
        {
			OmniSTARStatus = omnistarStatus;
			PublishOmniSTARStatusReceived(omnistarStatus);
        }

		protected virtual void OnSBASStatusReceived(IRTCStatusSBAS sbasStatus)
        {
			SBASStatus = sbasStatus;
			PublishSBASStatusReceived(sbasStatus);
        }

		protected virtual void OnITRFEpochStatusReceived(IRTCStatusITRFEpoch itrfEpochStatus)
        {
			ITRFEpochStatus = itrfEpochStatus;
			PublishITRFEpochStatusReceived(itrfEpochStatus);
        }

		/// <summary>
		/// The map is stored and published as the same reference, so the property and event
		/// subscribers share one read-only dictionary instance.
		/// </summary>
		protected virtual void OnRTXSubscriptionStatusReceived(ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> rtxSubscriptionStatus)
        {
			RTXSubscriptionStatus = rtxSubscriptionStatus;
			PublishRTXSubscriptionStatusReceived(rtxSubscriptionStatus);
        }
	}
}
