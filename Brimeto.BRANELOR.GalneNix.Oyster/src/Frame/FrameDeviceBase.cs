/*
 * Turns a byte-stream connection into a frame device. Open subscribes to the connection's events,
 * starts a FrameInputHandler, opens the link if needed, takes its work queue and raises Opened.
 * Incoming bytes go to the input handler; installed converters report frames, and unrecognised
 * input is raised as UnknownDataReceived. Transaction results pass straight through unless the ID
 * is -1, and a status change into Idle raises TimeoutOccurred and closes the device. Close and
 * Dispose share CloseInternal, which suspends and detaches the connection and disposes the input
 * handler, so the next Open builds a fresh handler.
 */
using System;
using System.IO;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    public abstract class FrameDeviceBase : IFrameDevice, IDisposable
    {
        public virtual event ProtectedEventHandler Opened;

        public virtual event ProtectedEventHandler Closed;

        public virtual event ProtectedEventHandler TimeoutOccurred;

        public virtual event ProtectedEventHandler<IFrameReceivedData> FrameDataReceived;

        public virtual event ProtectedEventHandler<IFrameSendData> FrameDataSent;

        public virtual event ProtectedEventHandler<int> UnknownDataReceived;

        public virtual event ProtectedEventHandler<int> TransactionCompleted;

        public virtual event ProtectedEventHandler<int> TransactionFailed;

        public IConnection Connection
        {
            get;
            private set;
        }

        public WorkQueue WorkQueue
        {
            get;
            protected set;
        }

        public bool IsOpen
        {
            get
            {
                // Connection is null before Open and after Close or Dispose, so the device then
                // reports closed whatever state the link itself is in.
                if (Connection == null)
                {
                    return false;
                }

                return Connection.IsOpen;
            }
        }

        protected FrameInputHandler InputHandler
        {
            get;
            private set;
        }

        public FrameDeviceBase()
        {
            // Created here so converters can be installed before the first Open; CloseInternal
            // clears it and Open recreates it.
            InputHandler = new FrameInputHandler();
        }

        public virtual void Open(IConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("Connection parameter is null");
            }

            if (IsOpen)
            {
                // Reopening first closes the current connection, which raises Closed and disposes
                // the input handler, so the null check below creates a new one.
                Close();
            }

            // Handlers are attached before the link is opened, so events raised while it opens
            // reach this device; CloseInternal removes the same five.
            connection.EndOfConnection += OnEndOfConnection;
            connection.StatusChanged += OnConnectionStatusChanged;
            connection.DataReceived += OnConnectionDataReceived;
            connection.TransactionCompleted += OnTransactionCompleted;
            connection.TransactionFailed += OnTransactionFailed;

            if (InputHandler == null)
            {
                InputHandler = new FrameInputHandler();
            }

            InputHandler.UnknownDataReceived += OnUnknownDataReceived;
            InputHandler.Start();

            // A connection that is already open is used as is; otherwise Open() must return true.
            // On failure Close stops the handler and raises Closed before the IOException, and
            // Connection stays unassigned.
            if (!connection.IsOpen && !connection.Open())
            {
                Close();
                throw new IOException("Cannot open connection.");
            }

            // Assigned only after the link is open, so IsOpen and CloseInternal see the connection
            // only once opening succeeded.
            Connection = connection;

            // Taken once the link is open: a NetworkConnection has its work queue only from then on.
            // WorkQueue stays set after Close; only Dispose clears it.
            WorkQueue = connection.WorkQueue;

            // Opened is raised last, once Connection and WorkQueue are both set.
            PublishOpened();
        }

        public virtual void Close()
        {
            // Closed is published even when nothing was open, so calling Close twice raises it
            // twice.
            CloseInternal();
            PublishClosed();
        }

        public void InstallInputConverter(IFrameInputConverter converter)
        {
            // The converter's frames are published through this device even when there is no input
            // handler to install it on.
            converter.FrameDataReceived += OnFrameDataReceived;

            if (InputHandler != null)
            {
                InputHandler.InstallConverter(converter);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnEndOfConnection(bool unexpected)
        {
            // Both expected and unexpected ends close the device; the flag is not used here.
            Close();
        }

        private IdleStatus _lastIdleStatus;

        protected virtual void OnConnectionStatusChanged(ConnectionStatus status)
        {
            // Timeout is published only on the change into Idle, so repeated Idle statuses
            // raise it once. The last status is stored for every change.
            if (status.IdleStatus != _lastIdleStatus && status.IdleStatus == IdleStatus.Idle)
            {
                PublishDeviceTimeout();
            }
            _lastIdleStatus = status.IdleStatus;
        }

        protected virtual void OnConnectionDataReceived(byte value)
        {
            // Bytes that arrive after Close has cleared the handler are dropped.
            if (InputHandler == null)
            {
                return;
            }

            InputHandler.OnConnectionDataReceived(value);
        }

        protected void OnFrameDataReceived(IFrameReceivedData data)
        {
            PublishFrameDataReceived(data);
        }

        protected void OnUnknownDataReceived(int value)
        {
            PublishUnknownDataReceived(value);
        }

        protected void OnTransactionCompleted(int transactionID)
        {
            PublishTransactionCompleted(transactionID);
        }

        protected void OnTransactionFailed(int transactionID)
        {
            PublishTransactionFailed(transactionID);
        }

        protected void PublishOpened()
        {
            ProtectedEventHandlerHelper.Publish(Opened);
        }

        protected void PublishClosed()
        {
            ProtectedEventHandlerHelper.Publish(Closed);
        }

        protected void PublishDeviceTimeout()
        {
            ProtectedEventHandlerHelper.Publish(TimeoutOccurred);
            // Closing right after the event detaches from the connection, so later status changes
            // stop reaching this device until the next Open.
            Close();
        }

        protected void PublishFrameDataReceived(IFrameReceivedData data)
        {
            ProtectedEventHandlerHelper.Publish(FrameDataReceived, data);
        }

        protected void PublishFrameDataSent(IFrameSendData data)
        {
            ProtectedEventHandlerHelper.Publish(FrameDataSent,  data);
        }

        protected void PublishUnknownDataReceived(int value)
        {
            ProtectedEventHandlerHelper.Publish(UnknownDataReceived, value);
        }

        protected void PublishTransactionCompleted(int transactionID)
        {
            // An ID of -1 means no transaction and is never published.
            if (transactionID == -1)
            {
                return;
            }

            ProtectedEventHandlerHelper.Publish(TransactionCompleted, transactionID);
        }

        protected void PublishTransactionFailed(int transactionID)
        {
            // Same rule as for completed transactions: -1 is not published.
            if (transactionID == -1)
            {
                return;
            }

            ProtectedEventHandlerHelper.Publish(TransactionFailed, transactionID);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unlike Close, Dispose raises no Closed event; with disposing false nothing is done.
            if (disposing)
            {
                CloseInternal();
                WorkQueue = null;
            }
        }

        private void CloseInternal()
        {
            if (Connection != null)
            {
                // The connection is suspended rather than closed, then the handlers attached in
                // Open are removed before the reference is dropped.
                Connection.Suspend();

                Connection.TransactionFailed -= OnTransactionFailed;
                Connection.TransactionCompleted -= OnTransactionCompleted;
                Connection.DataReceived -= OnConnectionDataReceived;
                Connection.StatusChanged -= OnConnectionStatusChanged;
                Connection.EndOfConnection -= OnEndOfConnection;
                Connection = null;
            }

            if (InputHandler != null)
            {
                // Stopped, disposed and cleared so that later bytes are dropped and the next Open
                // creates a new handler.
                InputHandler.Stop();
                InputHandler.Dispose();
                InputHandler = null;
            }
        }
    }
}
