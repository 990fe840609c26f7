using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef.Streams;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>Represents a network connection.</summary>
    public class NetworkConnection : IConnection
    {
        #region Fields (5)

        /// <summary>
        /// Created anew by each Open over _stream and null until then, so every member below falls
        /// back to false, null or a no-op.
        /// </summary>
        private StreamConnection _connection;
        /// <summary>
        /// Only Accept sets this field, and it is the only thing the guards in Accept and Connect
        /// test.
        /// </summary>
        private TcpClient _client;
        /// <summary>
        /// This class owns the stream, not the StreamConnection, which is built with stream
        /// disposal off; Dispose closes it here.
        /// </summary>
        private Stream _stream;

        #endregion Fields

        #region Events (7)

        /// <summary>Occurs when [opened].</summary>
        public event ProtectedEventHandler Opened;

        /// <summary>Occurs when [closed].</summary>
        public event ProtectedEventHandler Closed;

        /// <summary>Occurs when [data received].</summary>
        public event ProtectedEventHandler<byte> DataReceived;

        /// <summary>Occurs when [data buffer received].</summary>
        public event ProtectedEventHandler<byte[]> DataBufferReceived;

        /// <summary>Occurs when the connection status changes.</summary>
        public event ProtectedEventHandler<ConnectionStatus> StatusChanged;

        /// <summary>Occurs when transaction completed.</summary>
        public event ProtectedEventHandler<int> TransactionCompleted;

        /// <summary>Occurs when transaction failed.</summary>
        public event ProtectedEventHandler<int> TransactionFailed;

        /// <summary>Occurs when end of connection.</summary>
        /// <remarks>end of stream or other fatal error occurred.</remarks>
        public event ProtectedEventHandler<bool> EndOfConnection;

        #endregion Events

        #region Properties (4)

        /// <summary>Gets a value indicating whether this instance is open.</summary>
        public bool IsOpen => _connection != null && _connection.IsOpen;

        /// <summary>Gets a value indicating whether this instance can send data.</summary>
        public bool CanSendData => _connection != null && _connection.CanSendData;

        /// <summary>Gets the name of the connection.</summary>
        public string Name => _connection?.Name;

        /// <summary>Gets or sets the connection settings.</summary>
        public ConnectionSettings Settings
        {
            // Before Open there is no connection, so reading gives null and an assigned value is
            // discarded.
            get => _connection != null ? _connection.Settings : null;
            set { if (_connection != null) _connection.Settings = value; }
        }

        /// <summary>Gets a value indicating whether this instance is suspended.</summary>
        public bool IsSuspended => _connection != null && _connection.IsSuspended;

        /// <summary>Gets the work queue.</summary>
        public WorkQueue WorkQueue => _connection != null ? _connection.WorkQueue : null;

        /// <summary>Gets the end of stream event.</summary>
        public EventWaitHandle EndOfConnectionEvent => _connection != null ? _connection.EndOfConnectionEvent : null;

        #endregion

        #region Constructors (3)

        /// <summary>Initializes a new instance of the <see cref="NetworkConnection" /> class.</summary>
        public NetworkConnection()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NetworkConnection" /> class.</summary>
        /// <param name="uri">The uri.</param>
        public NetworkConnection(Uri uri)
        {
            // The result is ignored; when no address is found the instance has no stream and a
            // later Open throws.
            Connect(uri);
        }

        /// <summary>Initializes a new instance of the <see cref="NetworkConnection" /> class.</summary>
        /// <param name="client">The client.</param>
        public NetworkConnection(TcpClient client)
        {
            // Accept logs and rethrows its errors, so this constructor throws for an unusable
            // client.
            Accept(client);
        }

        #endregion Constructors

        #region Public Methods (16)

        /// <summary>Accepts the specified client.</summary>
        /// <param name="client">The client.</param>
        /// <returns></returns>
        public bool Accept(TcpClient client)
        {
            // A second client is refused rather than replacing the first.
            if (_client != null)
            {
                return false;
            }

            try
            {
                // This call is only a check: TcpClient.GetStream throws when the client is not
                // connected, which leaves _client unset. The returned stream is not kept.
                client.GetStream();
                _client = client;
                // Reads and writes go through a SocketStream on the client's socket.
                _stream = new SocketStream(_client.Client);
                return true;
            }
            catch (Exception ex)
            {
                Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>Connects the specified URI.</summary>
        /// <param name="uri">The URI.</param>
        /// <returns>
        ///   <c>true</c> if url is valid.
        /// </returns>
        public bool Connect(Uri uri)
        {
            if (_client != null)
            {
                return false;
            }

            try
            {
                // A null result means no usable address, and the method returns false with nothing
                // assigned.
                var ipAddress = IPAddressHelper.FromUri(uri);
                if (ipAddress != null)
                {
                    _stream = new SocketStream(ipAddress, uri.Port);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
                throw;
            }

            return false;
        }

        /// <summary>Disconnects this instance.</summary>
        public void Disconnect()
        {
            // Taking the field and clearing it before closing makes a repeated or re-entrant call
            // return at once. IsOpen and CanSendData also report false while the close runs.
            var connection = _connection;

            _connection = null;

            if (connection == null)
            {
                return;

            }

            try
            {
                // Close stops the reader thread before the connection is disposed.
                connection.Close();
                connection.Dispose();
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown.
                Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
            }
            finally
            {
                connection = null;
            }
        }

        /// <summary>Opens this instance.</summary>
        public bool Open()
        {
            try
            {
                // StreamConnection reads CanWrite in its constructor, so a null _stream fails
                // here; the exception is logged and rethrown.
                _connection = new StreamConnection(_stream);

                // Handlers are attached before Open because the reader thread starts inside Open
                // and can raise events before it returns.
                Subscribe();

                // If opening fails the StreamConnection closes itself, but it stays assigned here
                // until Disconnect.
                return _connection.Open();
            }
            catch (Exception ex)
            {
                Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
                throw;
            }
        }

        /// <summary>Closes this instance.</summary>
        public void Close()
        {
            Disconnect();
        }

        /// <summary>Rewinds this instance.</summary>
        public void Rewind()
        {
            _connection?.Rewind();
        }

        /// <summary>Sends the data.</summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool SendData(byte[] data)
        {
            // Before Open and after Disconnect, every SendData overload returns false instead of
            // throwing.
            return _connection != null && _connection.SendData(data);
        }

        /// <summary>Sends the data.</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool SendData(int transactionID, byte[] data)
        {
            return _connection != null && _connection.SendData(transactionID, data);
        }

        /// <summary>Sends the data.</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        /// <param name="dataCollection">The data collection.</param>
        /// <returns></returns>
        public bool SendData(int transactionID, ReadOnlyCollection<byte[]> dataCollection)
        {
            return _connection != null && _connection.SendData(transactionID, dataCollection);
        }

        /// <summary>Sends the data.</summary>
        /// <param name="waitEvent">The wait event.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool SendData(EventWaitHandle waitEvent, byte[] data)
        {
            return _connection != null && _connection.SendData(waitEvent, data);
        }

        /// <summary>Sends the data.</summary>
        /// <param name="waitEvent">The wait event.</param>
        /// <param name="dataCollection">The data collection.</param>
        /// <returns></returns>
        public bool SendData(EventWaitHandle waitEvent, ReadOnlyCollection<byte[]> dataCollection)
        {
            return _connection != null && _connection.SendData(waitEvent, dataCollection);
        }

        #endregion Public Methods

        #region Public Methods (3)

        /// <summary>Suspends this instance.</summary>
        public void Suspend()
        {
            _connection?.Suspend();
        }

        /// <summary>Resumes this instance.</summary>
        public void Resume()
        {
            _connection?.Resume();
        }

        #endregion Public Methods

        #region Public Methods (4)

        /// <summary>Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The connection goes first so its reader thread is stopped before the stream it
                // reads from is closed.
                Disconnect();

                // Dispose stream
                var stream = _stream;

                // Cleared before closing so a repeated Dispose finds nothing to close.
                _stream = null;

                if (stream != null)
                {
                    try
                    {
                        stream.Close();
                        stream.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
                    }
                    finally
                    {
                        stream = null;
                    }
                }

                // Dispose client
                var client = _client;

                _client = null;

                if (client != null)
                {
                    try
                    {
                        // Closing the client also closes the socket the SocketStream was built on.
                        client.Close();
                    }
                    catch (Exception ex)
                    {
                        Log.Instance<NetworkConnection>(this).Error(ex.Message, ex);
                    }
                    finally
                    {
                        client = null;
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods (11)

        /// <summary>Subscribes this instance.</summary>
        private void Subscribe()
        {
            _connection.Opened += OnOpened;
            _connection.Closed += OnClosed;
            _connection.DataReceived += OnDataReceived;
            _connection.DataBufferReceived += OnDataBufferReceived;
            _connection.StatusChanged += OnStatusChanged;
            _connection.TransactionCompleted += OnTransactionCompleted;
            _connection.TransactionFailed += OnTransactionFailed;
            _connection.EndOfConnection += OnEndOfConnection;
        }

        /// <summary>Unsubscribes this instance.</summary>
        private void Unsubscribe()
        {
            _connection.EndOfConnection -= OnEndOfConnection;
            _connection.TransactionFailed -= OnTransactionFailed;
            _connection.TransactionCompleted -= OnTransactionCompleted;
            _connection.StatusChanged -= OnStatusChanged;
            _connection.DataBufferReceived -= OnDataBufferReceived;
            _connection.DataReceived -= OnDataReceived;
            _connection.Closed -= OnClosed;
            _connection.Opened -= OnOpened;
        }

        /// <summary>Called when [opened].</summary>
        private void OnOpened()
        {
            ProtectedEventHandlerHelper.Publish(Opened);
        }

        /// <summary>Called when [closed].</summary>
        private void OnClosed()
        {
            ProtectedEventHandlerHelper.Publish(Closed);
        }

        /// <summary>Called when [data received].</summary>
        /// <param name="data">The data.</param>
        private void OnDataReceived(byte data)
        {
            ProtectedEventHandlerHelper.Publish(DataReceived, data);
        }

        /// <summary>Called when [data buffer received].</summary>
        /// <param name="dataBuffer">The data buffer.</param>
        private void OnDataBufferReceived(byte[] dataBuffer)
        {
            ProtectedEventHandlerHelper.Publish(DataBufferReceived, dataBuffer);
        }

        /// <summary>Called when [status changed].</summary>
        /// <param name="status">The status.</param>
        private void OnStatusChanged(ConnectionStatus status)
        {
            ProtectedEventHandlerHelper.Publish(StatusChanged, status);
        }

        /// <summary>Called when [transaction completed].</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        private void OnTransactionCompleted(int transactionID)
        {
            ProtectedEventHandlerHelper.Publish(TransactionCompleted, transactionID);
        }

        /// <summary>Called when [transaction failed].</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        private void OnTransactionFailed(int transactionID)
        {
            ProtectedEventHandlerHelper.Publish(TransactionFailed, transactionID);
        }

        /// <summary>Called when [end of connection].</summary>
        /// <param name="unexpected">if set to <c>true</c> an unexpected failure occurred</param>
        private void OnEndOfConnection(bool unexpected)
        {
            // Unlike the other forwarders, this calls the handlers directly rather than through
            // ProtectedEventHandlerHelper.Publish. With no subscriber nothing happens.
            EndOfConnection?.Invoke(unexpected);
        }

        #endregion
    }
}
