/*
 * Keeps a local copy of an inner GNSS engine core's state and attaches that core's events to this
 * object's handlers. A subclass supplies the core through GNSSEngineCore. RefreshCache copies each
 * status value from it, and ResetCache clears the same set to null, with the connection flag set
 * to false. SubscribeToEvents and UnsubscribeFromEvents attach and detach the handlers. Every
 * method that reads the core returns at once when it is null, so each can run before a core
 * exists.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    public abstract class GNSSEngineCachingBase
        : GNSSEngineCoreBase
    {
        /// <summary>
        /// Source of every cached value and every event. It may be null, and then refresh and
        /// subscription do nothing.
        /// </summary>
        protected abstract IGNSSEngineCore GNSSEngineCore { get; }


        // ********************************* PUBLIC & PROTECTED MEMBER FUNCTIONS ********************************* //
        protected void ResetCache()
        {
            // The private settings field is cleared with the public values, so nothing from an
            // earlier core survives a reset.
            _realtimeSettings = null;
            // Set to false rather than null, so after a reset the object reports that it is not
            // connected.
            IsConnected = false;
            ReceiverInfo = null;
            ReceiverCapabilities = null;
            HardwareStatus = null;
            WeekTime = null;
            TrackingState = null;
            PositionSolution = null;
            RTCStatus = null;
            InternetStatus = null;
            OmniSTARStatus = null;
            SBASStatus = null;
            ITRFEpochStatus = null;
            RTXSubscriptionStatus = null;
        }

        protected void RefreshCache()
        {
            // With no core, the cached values keep whatever they held before; only ResetCache
            // clears them.
            if (GNSSEngineCore == null)
                return;

            // Each property is read once per call, giving a copy of the core's values at that
            // moment.
            _realtimeSettings = GNSSEngineCore.RealtimeSettings;
            IsConnected = GNSSEngineCore.IsConnected;
            ReceiverInfo = GNSSEngineCore.ReceiverInfo;
            ReceiverCapabilities = GNSSEngineCore.ReceiverCapabilities;
            HardwareStatus = GNSSEngineCore.HardwareStatus;
            WeekTime = GNSSEngineCore.WeekTime;
            TrackingState = GNSSEngineCore.TrackingState;
            PositionSolution = GNSSEngineCore.PositionSolution;
            RTCStatus = GNSSEngineCore.RTCStatus;
            InternetStatus = GNSSEngineCore.InternetStatus;
            OmniSTARStatus = GNSSEngineCore.OmniSTARStatus;
            SBASStatus = GNSSEngineCore.SBASStatus;
            ITRFEpochStatus = GNSSEngineCore.ITRFEpochStatus;
            RTXSubscriptionStatus = GNSSEngineCore.RTXSubscriptionStatus;
        }

        /// <summary>
        /// Calling this twice without unsubscribing attaches each handler twice, because += adds
        /// another delegate on every call.
        /// </summary>
        protected virtual void SubscribeToEvents()
        {
            if (GNSSEngineCore == null)
                return;

            GNSSEngineCore.Connected += OnConnected;
            GNSSEngineCore.Disconnected += OnDisconnected;
            GNSSEngineCore.HardwareStatusReceived += OnHardwareStatusReceived;
            GNSSEngineCore.WeekTimeReceived += OnWeekTimeReceived;
            GNSSEngineCore.TrackingStateReceived += OnTrackingStateReceived;
            GNSSEngineCore.PositionSolutionReceived += OnPositionSolutionReceived;
            GNSSEngineCore.RTCStatusReceived += OnRTCStatusReceived;
            GNSSEngineCore.InternetStatusReceived += OnInternetStatusReceived;
            GNSSEngineCore.OmniSTARStatusReceived += OnOmniSTARStatusReceived;
            GNSSEngineCore.SBASStatusReceived += OnSBASStatusReceived;
            GNSSEngineCore.ITRFEpochStatusReceived += OnITRFEpochStatusReceived;
            GNSSEngineCore.RTXSubscriptionStatusReceived += OnRTXSubscriptionStatusReceived;
        }

        /// <summary>
        /// The handlers are detached in reverse order from the core returned now. If GNSSEngineCore
        /// has changed since subscribing, the old core keeps them attached.
        /// </summary>
        protected virtual void UnsubscribeFromEvents()
        {
            if (GNSSEngineCore == null)
                return;

            GNSSEngineCore.RTXSubscriptionStatusReceived -= OnRTXSubscriptionStatusReceived;
            GNSSEngineCore.ITRFEpochStatusReceived -= OnITRFEpochStatusReceived;
            GNSSEngineCore.SBASStatusReceived -= OnSBASStatusReceived;
            GNSSEngineCore.OmniSTARStatusReceived -= OnOmniSTARStatusReceived;
            GNSSEngineCore.InternetStatusReceived -= OnInternetStatusReceived;
            GNSSEngineCore.RTCStatusReceived -= OnRTCStatusReceived;
            GNSSEngineCore.PositionSolutionReceived -= OnPositionSolutionReceived;
            GNSSEngineCore.TrackingStateReceived -= OnTrackingStateReceived;
            GNSSEngineCore.WeekTimeReceived -= OnWeekTimeReceived;
            GNSSEngineCore.HardwareStatusReceived -= OnHardwareStatusReceived;
            GNSSEngineCore.Disconnected -= OnDisconnected;
            GNSSEngineCore.Connected -= OnConnected;
        }
    }
}
