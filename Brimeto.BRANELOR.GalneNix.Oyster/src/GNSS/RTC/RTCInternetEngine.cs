using System;
using System.Diagnostics;
using System.Text;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Core;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
    /// <summary>
    /// Internet corrections for a receiver. For an NTRIP server it opens the mount point through
    /// NTRIPSourceConnectionRequest and, when the source asks for the rover's position, sends a GGA
    /// sentence back every GGAIntervalMS; for a direct server it reads a TCP stream. Each buffer
    /// received is raised through DataBufferReceived (the output builder pipes it into the
    /// receiver), and each change of state through StatusReceived. Configure(null) disconnects.
    /// </summary>
    public class RTCInternetEngine : IDisposable
    {
        /// <summary>
        /// 10 s between GGA sentences sent to an NTRIP source that asks for the position.
        /// </summary>
        public const long GGAIntervalMS = 10000;

        /// <summary>
        /// Guards settings, connection, request, status and both stopwatches. Events are raised and
        /// connections closed outside it.
        /// </summary>
        private readonly object _lock = new object();
        private readonly WorkQueue _workQueue;
        private readonly Stopwatch _connectedTime = new Stopwatch();
        /// <summary>
        /// Not running until the first GGA is sent on a connection. Attach stops it again, so the
        /// first position after connecting goes out at once.
        /// </summary>
        private readonly Stopwatch _sinceGGA = new Stopwatch();
        private IRTCSettingsInternet _settings;
        private IInternetState _internetState;
        private NTRIPSourceConnectionRequest _request;
        private IConnection _connection;
        /// <summary>
        /// A single status object updated in place. Listeners receive the result of Clone, not this
        /// object.
        /// </summary>
        private RTCStatusInternet _status = new RTCStatusInternet();
        private bool _disposed;

        /// <summary>
        /// With a null work queue, reconnects run synchronously on the caller's thread.
        /// </summary>
        public RTCInternetEngine(WorkQueue workQueue)
        {
            _workQueue = workQueue;
        }

        public event ProtectedEventHandler<byte[]> DataBufferReceived;

        public event ProtectedEventHandler<IRTCStatusInternet> StatusReceived;

        /// <summary>
        /// The phone's network state; while it is not established no connection is made.
        /// </summary>
        public IInternetState InternetState
        {
            get { return _internetState; }
            set
            {
                // The old source is unhooked before the new one is hooked, so only the current
                // source can trigger reconnects.
                if (_internetState != null)
                {
                    _internetState.StateChanged -= OnInternetStateChanged;
                }

                _internetState = value;
                if (_internetState != null)
                {
                    _internetState.StateChanged += OnInternetStateChanged;
                }

                // Any assignment forces a reconnect, even one that sets the same value again.
                Post(Reconnect);
            }
        }

        public void Configure(IRTCSettingsInternet settings)
        {
            lock (_lock)
            {
                // Null clears the settings, so the posted reconnect then only disconnects.
                _settings = settings == null ? null : settings.Clone();
            }

            Post(Reconnect);
        }

        /// <summary>
        /// Sends the rover position to an NTRIP source that asks for it, at most every GGAIntervalMS.
        /// </summary>
        public void OnPositionSolutionReceived(IPositionSolution positionSolution)
        {
            IConnection connection;
            lock (_lock)
            {
                connection = _connection;
                // The checks run under the lock, but the send below does not.
                if (connection == null || !RequiresPosition(_settings)
                    || (_sinceGGA.IsRunning && _sinceGGA.ElapsedMilliseconds < GGAIntervalMS))
                {
                    return;
                }
            }

            // A null solution, or one ToNMEA turns into null, sends nothing and leaves the
            // interval timer as it was.
            var gga = positionSolution == null ? null : PositionSolution.ToNMEA(positionSolution);
            if (gga == null)
            {
                return;
            }

            // The timer restarts only after a successful send, so a failed send is tried again on
            // the next position.
            if (connection.SendData(Encoding.ASCII.GetBytes(gga)))
            {
                lock (_lock)
                {
                    _sinceGGA.Restart();
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Set under the lock so a queued Reconnect returns early and a late Attach closes
                // its connection.
                _disposed = true;
                _settings = null;
            }

            if (_internetState != null)
            {
                _internetState.StateChanged -= OnInternetStateChanged;
            }

            // With InternetConnectionError.None, a status goes out only if a connection or request
            // was still open.
            Disconnect(InternetConnectionError.None);
        }

        private static bool RequiresPosition(IRTCSettingsInternet settings)
        {
            return settings != null && settings.NTRIPSettings != null && settings.NTRIPSettings.SourceDetails != null
                   && settings.NTRIPSettings.SourceDetails.RequiresPosition;
        }

        private void Post(Action action)
        {
            // Without a queue the action runs inline on the calling thread.
            if (_workQueue != null)
            {
                _workQueue.Enqueue(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The flag is not read. Reconnect checks the current state itself.
        /// </summary>
        private void OnInternetStateChanged(bool established)
        {
            Post(Reconnect);
        }

        /// <summary>
        /// Drops any connection, then opens the one the settings name.
        /// </summary>
        private void Reconnect()
        {
            IRTCSettingsInternet settings;
            lock (_lock)
            {
                if (_disposed)
                {
                    return;
                }

                settings = _settings;
            }

            // An existing connection is always dropped first, even when the settings have not
            // changed.
            Disconnect(InternetConnectionError.None);
            if (settings == null || settings.Server == InternetServerType.None)
            {
                return;
            }

            // With no internet state source set, the network counts as available.
            if (_internetState != null && !_internetState.Established)
            {
                PublishStatus(settings.Server, false, InternetConnectionError.NoNetworkAvailable);
                return;
            }

            if (settings.Uri == null)
            {
                PublishStatus(settings.Server, false, InternetConnectionError.InvalidSettings);
                return;
            }

            switch (settings.Server)
            {
                case InternetServerType.NTRIP:
                    ConnectNTRIP(settings);
                    break;

                case InternetServerType.Direct:
                    ConnectDirect(settings);
                    break;

                default:
                    PublishStatus(settings.Server, false, InternetConnectionError.InvalidSettings);
                    break;
            }
        }

        private void ConnectNTRIP(IRTCSettingsInternet settings)
        {
            var ntrip = settings.NTRIPSettings;
            if (ntrip == null || ntrip.SourceDetails == null || string.IsNullOrEmpty(ntrip.SourceDetails.MountPoint))
            {
                PublishStatus(settings.Server, false, InternetConnectionError.InvalidSettings);
                return;
            }

            var request = new NTRIPSourceConnectionRequest();
            // Handlers are attached before Start so no callback raised during Start is missed.
            request.SourceConnectionReceived += OnSourceConnectionReceived;
            request.HTTPStatusReceived += OnHTTPStatusReceived;
            request.RequestCompleted += OnRequestCompleted;
            // Stored before Start so a Disconnect running meanwhile can find and dispose the
            // request.
            lock (_lock)
            {
                _request = request;
            }

            if (!request.Start(settings.Uri, ntrip.SourceDetails.MountPoint, ntrip.Username, ntrip.Password))
            {
                PublishStatus(settings.Server, false, InternetConnectionError.CannotOpenConnection);
            }
        }

        private void ConnectDirect(IRTCSettingsInternet settings)
        {
            try
            {
                // Constructing or opening can throw. Both cases are logged and reported as
                // CannotOpenConnection.
                var connection = new NetworkConnection(settings.Uri);
                // Attach subscribes to data and end events before Open starts the connection. If
                // Attach refuses, && skips Open, and Attach has already closed the connection.
                if (Attach(connection) && connection.Open())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Instance(this).Error(ex.Message, ex);
            }

            // Reached on any failure. Disconnect also drops a connection that Attach took but that
            // then failed to open.
            Disconnect(InternetConnectionError.CannotOpenConnection);
        }

        private void OnSourceConnectionReceived(IConnection connection)
        {
            // The result is ignored, because a refused connection has already been closed by
            // Attach.
            Attach(connection);
        }

        private void OnHTTPStatusReceived(System.Net.HttpStatusCode statusCode)
        {
            // Only 401 is acted on here. Other outcomes are left to OnRequestCompleted.
            if (statusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                Disconnect(InternetConnectionError.NotAuthorised);
            }
        }

        private void OnRequestCompleted(NTRIPRequestResponse response, string message)
        {
            switch (response)
            {
                case NTRIPRequestResponse.Success:
                    return;
                case NTRIPRequestResponse.NoResponse:
                    Disconnect(InternetConnectionError.ServerNotResponding);
                    return;
                case NTRIPRequestResponse.HTTPResponse:
                    // A 401 has already been reported as NotAuthorised. Returning keeps
                    // CannotOpenConnection from overwriting that error.
                    if (_status.ConnectionError == InternetConnectionError.NotAuthorised)
                    {
                        return;
                    }
                    Disconnect(InternetConnectionError.CannotOpenConnection);
                    return;
                default:
                    Disconnect(InternetConnectionError.CannotOpenConnection);
                    return;
            }
        }

        /// <summary>
        /// Takes over an open connection to the server; false if the engine was reconfigured or
        /// disposed meanwhile.
        /// </summary>
        private bool Attach(IConnection connection)
        {
            InternetServerType server;
            lock (_lock)
            {
                // A second connection while one is held is refused, as is any connection after
                // disposal or once settings are cleared.
                if (_disposed || _settings == null || _connection != null)
                {
                    CloseConnection(connection);
                    return false;
                }

                _connection = connection;
                server = _settings.Server;
                // Connected time and byte count start again for each connection. The GGA timer is
                // stopped so the first position goes out at once.
                _connectedTime.Restart();
                _sinceGGA.Reset();
                _status.BytesReceived = 0;
            }

            connection.DataBufferReceived += OnDataBufferReceived;
            connection.EndOfConnection += OnEndOfConnection;
            PublishStatus(server, true, InternetConnectionError.None);
            return true;
        }

        private void OnDataBufferReceived(byte[] data)
        {
            InternetServerType server;
            lock (_lock)
            {
                // Data that arrives after Disconnect cleared the connection is dropped.
                if (_connection == null)
                {
                    return;
                }

                _status.BytesReceived += data.Length;
                server = _settings == null ? InternetServerType.None : _settings.Server;
            }

            ProtectedEventHandlerHelper.Publish(DataBufferReceived, data);
            // A status goes out with every buffer, so listeners see BytesReceived grow.
            PublishStatus(server, true, InternetConnectionError.None);
        }

        private void OnEndOfConnection(bool unexpected)
        {
            // An expected end reports no error. A disconnected status still goes out if the
            // connection was still held.
            Disconnect(unexpected ? InternetConnectionError.ConnectionDropped : InternetConnectionError.None);
        }

        private void Disconnect(InternetConnectionError error)
        {
            NTRIPSourceConnectionRequest request;
            IConnection connection;
            InternetServerType server;
            lock (_lock)
            {
                // Taken and cleared under the lock, so only one caller closes each connection or
                // request.
                request = _request;
                connection = _connection;
                _request = null;
                _connection = null;
                _connectedTime.Stop();
                // With settings cleared, the last published server type is reported.
                server = _settings == null ? _status.ServerType : _settings.Server;
            }

            if (request != null)
            {
                request.SourceConnectionReceived -= OnSourceConnectionReceived;
                request.HTTPStatusReceived -= OnHTTPStatusReceived;
                request.RequestCompleted -= OnRequestCompleted;
                request.Dispose();
            }

            if (connection != null)
            {
                connection.DataBufferReceived -= OnDataBufferReceived;
                connection.EndOfConnection -= OnEndOfConnection;
                CloseConnection(connection);
            }

            // When nothing was open and there is no error, nothing is published, so repeated
            // disconnects stay quiet.
            if (connection != null || request != null || error != InternetConnectionError.None)
            {
                PublishStatus(server, false, error);
            }
        }

        private void CloseConnection(IConnection connection)
        {
            try
            {
                connection.Close();
                // Only a StreamConnection exposes its stream. Other connections are just closed
                // and disposed.
                var streamConnection = connection as StreamConnection;
                var stream = streamConnection == null ? null : streamConnection.Stream;
                connection.Dispose();
                if (stream != null)
                {
                    // The NTRIP request hands its connection over without the socket stream under it.
                    stream.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Close and dispose failures are only logged, so Disconnect always goes on to
                // publish status.
                Log.Instance(this).Error(ex.Message, ex);
            }
        }

        private void PublishStatus(InternetServerType server, bool isConnected, InternetConnectionError error)
        {
            RTCStatusInternet status;
            lock (_lock)
            {
                _status.ServerType = server;
                _status.IsConnected = isConnected;
                _status.ConnectionError = error;
                // Whole seconds, truncated, so 59999 ms gives 59. Disconnect stops the stopwatch,
                // so the last duration stays until the next Attach.
                _status.TimeConnected = _connectedTime.ElapsedMilliseconds / 1000;
                _status.IsValid = true;
                // Cloned under the lock so listeners see one consistent set of fields.
                status = (RTCStatusInternet)_status.Clone();
            }

            ProtectedEventHandlerHelper.Publish(StatusReceived, (IRTCStatusInternet)status);
        }
    }
}
