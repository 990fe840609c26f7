/*
 * Base class for byte connections: each SendData overload checks that the connection is open,
 * allowed to send and not yet disposed, then queues the matching abstract OnSendData on the
 * WorkQueue for the subclass to carry out. Open starts the queue and raises Opened, while Close
 * stops it through CloseInternal and raises Closed. A manual-reset resume event backs Suspend,
 * Resume and IsSuspended. An end-of-connection event is set by PublishEndOfConnection or by
 * Dispose. Subclasses report received data, status and transaction outcomes through the protected
 * Publish helpers.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    public abstract class Connection : IConnection, IDisposable
    {
        /// <summary>
        /// Starts signaled, so a new connection is not suspended; Suspend resets it, Resume sets
        /// it, and IsSuspended polls it.
        /// </summary>
        private EventWaitHandle _resumeEvent = new ManualResetEvent(true);
        /// <summary>
        /// Starts unsignaled and, being manual-reset, stays set once PublishEndOfConnection or
        /// Dispose sets it, so any later waiter returns at once.
        /// </summary>
        private EventWaitHandle _endOfConnectionEvent = new ManualResetEvent(false);

        public virtual event ProtectedEventHandler Opened;
        public virtual event ProtectedEventHandler Closed;
        public virtual event ProtectedEventHandler<byte> DataReceived;
        public virtual event ProtectedEventHandler<byte[]> DataBufferReceived;
        public virtual event ProtectedEventHandler<ConnectionStatus> StatusChanged;
        public virtual event ProtectedEventHandler<int> TransactionCompleted;
        public virtual event ProtectedEventHandler<int> TransactionFailed;
        public virtual event ProtectedEventHandler<bool> EndOfConnection;

        protected ConnectionSettings _settings;

        public bool IsOpen { get; protected set; }

        public bool CanSendData { get; protected set; }

        public string Name { get; protected set; }

        public WorkQueue WorkQueue { get; protected set; }

        public EventWaitHandle EndOfConnectionEvent
        {
            get { return _endOfConnectionEvent; }
        }

        public ConnectionSettings Settings
        {
            get { return _settings; }

            set { SetSettings(value); }
        }

        public bool IsSuspended
        {
            // A zero timeout makes WaitOne a non-blocking poll: an unset resume event means
            // suspended.
            get { return ! ResumeWaitEvent.WaitOne(0, false); }
        }

        protected EventWaitHandle ResumeWaitEvent
        {
            get { return _resumeEvent; }
        }

        /// <summary>
        /// This class only sets the flag, through Rewind, and never clears it, so subclasses own
        /// its meaning and its reset.
        /// </summary>
        protected bool ShouldRewind { get; set; }

        public Connection()
        {
            IsOpen = false;
            CanSendData = false;
            Name = "Connection";
            ShouldRewind = false;

            // The queue is created here but only started by Open.
            WorkQueue = new WorkQueue();
        }

        public void Rewind()
        {
            ShouldRewind = true;
        }

        /// <summary>
        /// Always returns true and does not set IsOpen or CanSendData, so every SendData overload
        /// keeps returning false until a subclass sets both.
        /// </summary>
        public virtual bool Open()
        {
            WorkQueue.Start();

            ProtectedEventHandlerHelper.Publish(Opened);

            return true;
        }

        public virtual void Close()
        {
            CloseInternal();

            ProtectedEventHandlerHelper.Publish(Closed);
        }

        public virtual void Suspend()
        {
            // After Dispose the event field is null, so this call does nothing instead of touching
            // a closed handle.
            if (ResumeWaitEvent == null)
            {
                return;
            }

            ResumeWaitEvent.Reset();
        }

        public virtual void Resume()
        {
            if (ResumeWaitEvent == null)
            {
                return;
            }

            ResumeWaitEvent.Set();
        }

        public virtual bool SendData(byte[] data)
        {
            // Forwards with transaction id -1, so subclasses receive -1 when the caller gave no
            // id.
            return SendData(-1, data);
        }

        /// <summary>
        /// Returns false without queuing when the connection is closed, may not send, or was
        /// disposed, because Dispose nulls WorkQueue. True only means the work was queued; a
        /// subclass reports the outcome later through PublishTransactionComplete or
        /// PublishTransactionFailed.
        /// </summary>
        public virtual bool SendData(int transactionID, byte[] data)
        {
            if (! IsOpen)
            {
                return false;
            }

            if (! CanSendData)
            {
                return false;
            }

            if (WorkQueue == null)
            {
                return false;
            }

            WorkQueue.Enqueue(OnSendData, transactionID, data);

            return true;
        }

        public virtual bool SendData(int transactionID, ReadOnlyCollection<byte[]> dataCollection)
        {
            if (! IsOpen)
            {
                return false;
            }

            if (! CanSendData)
            {
                return false;
            }

            if (WorkQueue == null)
            {
                return false;
            }

            WorkQueue.Enqueue(OnSendData, transactionID, dataCollection);

            return true;
        }

        /// <summary>
        /// Same checks as the id overloads, but the caller's wait handle is handed to the subclass
        /// in place of an id.
        /// </summary>
        public virtual bool SendData(EventWaitHandle waitEvent, byte[] data)
        {
            if (! IsOpen)
            {
                return false;
            }

            if (! CanSendData)
            {
                return false;
            }

            if (WorkQueue == null)
            {
                return false;
            }

            WorkQueue.Enqueue(OnSendData, waitEvent, data);

            return true;
        }

        public virtual bool SendData(EventWaitHandle waitEvent, ReadOnlyCollection<byte[]> dataCollection)
        {
            if (! IsOpen)
            {
                return false;
            }

            if (! CanSendData)
            {
                return false;
            }

            if (WorkQueue == null)
            {
                return false;
            }

            WorkQueue.Enqueue(OnSendData, waitEvent, dataCollection);

            return true;
        }

        protected abstract void OnSendData(int transactionID, byte[] data);

        protected abstract void OnSendData(int transactionID, ReadOnlyCollection<byte[]> dataCollection);

        protected abstract void OnSendData(EventWaitHandle waitEvent, byte[] data);

        protected abstract void OnSendData(EventWaitHandle waitEvent, ReadOnlyCollection<byte[]> dataCollection);

        public void Dispose()
        {
            Dispose(true);
            // The explicit cleanup is already done, so any finalizer is told not to run.
            GC.SuppressFinalize(this);
        }

        protected void PublishOpened()
        {
            ProtectedEventHandlerHelper.Publish(Opened);
        }

        protected void PublishClosed()
        {
            ProtectedEventHandlerHelper.Publish(Closed);
        }

        protected void PublishData(byte data)
        {
            ProtectedEventHandlerHelper.Publish(DataReceived, data);
        }

        protected void PublishDataBuffer(byte[] data)
        {
            ProtectedEventHandlerHelper.Publish(DataBufferReceived, data);
        }

        protected void PublishStatus(ConnectionStatus status)
        {
            ProtectedEventHandlerHelper.Publish(StatusChanged, status);
        }

        protected void PublishTransactionComplete(int id)
        {
            ProtectedEventHandlerHelper.Publish(TransactionCompleted, id);
        }

        protected void PublishTransactionFailed(int id)
        {
            ProtectedEventHandlerHelper.Publish(TransactionFailed, id);
        }

        /// <summary>
        /// For example, passing true logs an error, sets the end event, then raises EndOfConnection
        /// with true; passing false skips only the log.
        /// </summary>
        protected void PublishEndOfConnection(bool unexpected)
        {
            if (unexpected)
            {
                Log.Instance(this).Error("Unexpected End of Connection detected.");
            }
         
            // Threads blocked on EndOfConnectionEvent are released before subscribers are
            // notified.
            EndOfConnectionEvent.Set();

            ProtectedEventHandlerHelper.Publish(EndOfConnection, unexpected);

        }
        /// <summary>
        /// Overridable hook behind the Settings setter; the base stores the value as given, null
        /// included.
        /// </summary>
        protected virtual void SetSettings(ConnectionSettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Unlike Close, this does not raise Closed, and Dispose runs it too.
        /// </summary>
        public void CloseInternal()
        {
            if (WorkQueue != null)
            {
                WorkQueue.Stop();
            }

            // To free the thread waiting for the Suspend
            Resume();
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released.
            if (!disposing)
                return;

            CloseInternal();

            if (WorkQueue != null)
            {
                WorkQueue.Dispose();

                // Nulling the queue makes every SendData overload return false after disposal.
                WorkQueue = null;
            }

            if (_endOfConnectionEvent != null)
            {
                // The field is cleared first, then the handle is set so any remaining waiter wakes
                // before it is closed.
                var temp = _endOfConnectionEvent;
                _endOfConnectionEvent = null;

                temp.Set();
                temp.Close();
            }

            // CloseInternal has already set this event to free suspended waiters before it is
            // reset and closed here.
            if (_resumeEvent != null)
            {
                var temp = _resumeEvent;
                _resumeEvent = null;

                temp.Reset();
                temp.Close();
            }
        }
    }
}
