/*
 * Reads a Stream on its own foreground thread and passes what arrives to the event publishers of
 * the Connection base class, first as a whole buffer and then byte by byte, while the OnSendData
 * overrides write to the same stream. Open starts the reader thread and then opens the base
 * connection. Close and Dispose stop the thread by setting the end-of-thread event, which
 * IsInterrupted polls between the loop's steps, and by setting the sleep event to cut short its
 * waits. The loop also tracks idle time, waits while ResumeWaitEvent is unset, and decides on each
 * empty read whether the connection has ended.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>StreamConnection -</summary>
    /// <remarks>The base class for connecting on IStream interfaces.</remarks>
    public class StreamConnection : Connection, IStreamConnection
    {
        #region Fields (5)

        /// <summary>
        /// Both constructors pass this value to ConnectionSettings.
        /// </summary>
        private const int _defaultTimeout = 10000;
        private Thread _threadObject;
        /// <summary>
        /// A manual-reset event stays signaled once set, so every IsInterrupted check after Stop
        /// sees it until Start resets it.
        /// </summary>
        private EventWaitHandle _endOfThreadEvent = new ManualResetEvent(false);
        /// <summary>
        /// An auto-reset event that is set by Stop and Dispose so that the reader thread's 250 ms
        /// pause after an empty read ends early.
        /// </summary>
        private EventWaitHandle _sleepEvent = new AutoResetEvent(false);
        /// <summary>
        /// When false, as with the single-argument constructor, Dispose leaves the stream open for
        /// its owner.
        /// </summary>
        private readonly bool _disposeStream;

        #endregion Fields

        #region Properties (3)

        /// <summary>Gets the stream.</summary>
        public Stream Stream { get; protected set; }

        /// <summary>
        /// True once the end-of-thread event is set or has been released by Dispose, which tells
        /// the reader loop and PublishDataBytes to stop.
        /// </summary>
        protected virtual bool IsInterrupted
        {
            get
            {
                if (EndOfThreadWaitEvent == null) // closed or disposed
                {
                    return true;
                }

                // A zero timeout checks the event without blocking.
                return EndOfThreadWaitEvent.WaitOne(0, false);
            }
        }

        protected EventWaitHandle EndOfThreadWaitEvent => _endOfThreadEvent;
        protected EventWaitHandle SleepWaitEvent => _sleepEvent;
        protected ConnectionStatus ConnectionStatus { get; set; }

        #endregion Properties

        #region Constructors (2)

        /// <summary>Initializes a new instance of the <see cref="StreamConnection" /> class.</summary>
        /// <param name="stream">The connectionstream.</param>
        public StreamConnection(System.IO.Stream stream)
            : this(stream, false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="StreamConnection" /> class.</summary>
        /// <param name="disposeStreamWhenFinished">If true dispose of stream when finished.</param>
        /// <param name="stream">The stream.</param>
        public StreamConnection(System.IO.Stream stream, bool disposeStreamWhenFinished)
        {
            Stream = stream;
            _disposeStream = disposeStreamWhenFinished;

            // A null stream throws here. A stream that cannot be written gives a connection that
            // only reads.
            CanSendData = stream.CanWrite;

            _settings = new ConnectionSettings(_defaultTimeout);
            ConnectionStatus = new ConnectionStatus();
        }

        #endregion Constructors

        #region Public Methods (2)

        /// <summary>Opens the connection.</summary>
        /// <returns></returns>
        public override bool Open()
        {
            // The reader thread starts before base.Open runs. If either step fails, Close stops
            // the thread again.
            var isOpen = Start();

            if (isOpen)
            {
                isOpen = base.Open();
            }

            if (isOpen)
            {
                // The IsOpen property takes Stream.CanRead, while the method's result stays the
                // local flag.
                IsOpen = Stream.CanRead;
            }

            if (!isOpen)
            {
                Close(); // restores back to initial state (ie: stops any thread...)
            }

            return isOpen;
        }

        /// <summary>Close connection, stop thread.</summary>
        public override void Close()
        {
            CloseInternal();

            base.Close();
        }

        #endregion Public Methods

        #region Protected Constructors (1)

        /// <summary>
        /// Leaves Stream unset, so a derived class must assign it before Open.
        /// </summary>
        protected StreamConnection()
        {
            _settings = new ConnectionSettings(_defaultTimeout);
            ConnectionStatus = new ConnectionStatus();
        }

        #endregion Protected Constructors

        #region Protected Methods (15)

        protected virtual bool Start()
        {
            // A thread that is already running is reused, so a second Start does not create
            // another reader.
            if (_threadObject != null)
            {
                return true;
            }

            if (EndOfThreadWaitEvent != null)
            {
                // Clears any signal left by an earlier Stop. Otherwise the new loop would see
                // IsInterrupted and exit at once.
                EndOfThreadWaitEvent.Reset();
            }

            SleepWaitEvent.Reset();

            try
            {
                // A foreground thread keeps the process alive until the loop ends, so Close or
                // Dispose must run before the application can exit.
                _threadObject = new Thread(OnThreadEntry)
                {
                    Name = "StreamConnection",
                    IsBackground = false
                };

                _threadObject.Start();

                return true;
            }
            catch (Exception ex)
            {
                Log.Instance<StreamConnection>(this).Error(ex.Message, ex);

                _threadObject = null;
                return false;
            }
        }

        /// <summary>
        /// Setting both events makes the loop exit within one wait of at most 500 ms, or when a
        /// blocking read returns.
        /// </summary>
        protected virtual void Stop()
        {
            if (_threadObject == null)
            {
                return;
            }

            if (WorkQueue != null)
            {
                WorkQueue.Stop();
            }

            if (EndOfThreadWaitEvent != null)
            {
                EndOfThreadWaitEvent.Set();
            }

            if (SleepWaitEvent != null)
            {
                SleepWaitEvent.Set();
            }

            // When Stop runs on the reader thread itself, for example from an event handler that
            // closes the connection, Join is skipped because the thread would wait on itself.
            if (_threadObject != null && _threadObject.ManagedThreadId != Thread.CurrentThread.ManagedThreadId)
            {
                _threadObject.Join();
            }

            _threadObject = null;
        }

        /// <summary>Called when [end of stream].</summary>
        protected virtual bool HandleEOS()
        {
            // A writable stream with no recorded error is kept alive after an empty read, and the
            // loop only sleeps. A stream that is read-only, or one that has an error, ends the
            // connection.
            if (CanSendData && ConnectionStatus.ErrorStatus == ErrorStatus.NoError)
            {
                // nothing more to do
                return false;
            }

            if (EndOfThreadWaitEvent != null)
            {
                EndOfThreadWaitEvent.Set();
            }

            EndOfConnectionEvent.Set();

            // Example: ReadData sets ReadError, so the end of connection is published with true. A
            // read-only stream that returns 0 bytes without error publishes false.
            var eos = ConnectionStatus.ErrorStatus != ErrorStatus.NoError; // unexpected end of stream

            PublishEndOfConnection(eos);
            return true;
        }

        /// <summary>Checks the idle status.</summary>
        /// <param name="status">The status.</param>
        /// <param name="timer">The timer.</param>
        protected virtual void CheckIdle(ConnectionStatus status, Stopwatch timer)
        {
            // An IdleTimeout of 0 turns this check off. Example: with 5000 and 5200 ms elapsed
            // while NotIdle, the status becomes Idle and is published once. Later calls see Idle
            // and publish nothing more.
            if (Settings.IdleTimeout != 0
                && timer.ElapsedMilliseconds >= Settings.IdleTimeout
                && status.IdleStatus != IdleStatus.Idle)
            {
                status.IdleStatus = IdleStatus.Idle;
                PublishStatus(status);
            }
        }

        /// <summary>Reads the stream returning an array of bytes.</summary>
        /// <param name="connectionData">The connection data.</param>
        /// <returns></returns>
        protected virtual bool ReadData(ref byte[] connectionData)
        {
            var read = 0;

            // A new 2048-byte buffer on every call, so the published arrays are never reused by
            // later reads.
            connectionData = new byte[2048];

            try
            {
                read = Stream.Read(connectionData, 0, 2048);

                if (read < 0)
                {
                    // A negative count is handled like any other read failure below and is
                    // recorded as ReadError.
                    throw new Exception($"Read returned less than 0, must be positive or zero; read returned: {read}");
                }
            }
            catch (TimeoutException)
            {
                // quietly ignore
            }
            catch (Exception ex)
            {
                Log.Instance<StreamConnection>(this).Error("Failed to read from stream.", ex);

                connectionData = null;

                ConnectionStatus.ErrorStatus = ErrorStatus.ReadError;
                PublishStatus(ConnectionStatus);
                return false;
            }

            if (read == 0) // EOL
            {
                connectionData = null;
                return false;
            }

            if (read != connectionData.Length)
            {
                // Trims the buffer to the bytes actually read. Example: 300 bytes read gives a
                // 300-element array.
                Array.Resize(ref connectionData, read);
            }

            return true;
        }

        /// <summary>Called when [send data].</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        /// <param name="dataCollection">The data collection.</param>
        protected override void OnSendData(int transactionID, ReadOnlyCollection<byte[]> dataCollection)
        {
            foreach (var data in dataCollection)
            {
                // IsOpen is checked before each chunk, so a close partway through stops the
                // remaining writes without publishing success or failure.
                if (!IsOpen)
                {
                    return;
                }

                try
                {
                    Stream.Write(data, 0, data.Length);
                }
                catch (Exception)
                {
                    // The first write failure records WriteError, publishes the status and the
                    // failed transaction, and skips the remaining chunks.
                    ConnectionStatus.ErrorStatus = ErrorStatus.WriteError;
                    PublishStatus(ConnectionStatus);
                    PublishTransactionFailed(transactionID);
                    return;
                }
            }

            PublishTransactionComplete(transactionID);
        }

        /// <summary>Called when [send data].</summary>
        /// <param name="transactionID">The transaction identifier.</param>
        /// <param name="data">The data.</param>
        protected override void OnSendData(int transactionID, byte[] data)
        {
            if (!IsOpen)
            {
                return;
            }

            try
            {
                Stream.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                ConnectionStatus.ErrorStatus = ErrorStatus.WriteError;
                PublishStatus(ConnectionStatus);
                PublishTransactionFailed(transactionID);
                return;
            }

            PublishTransactionComplete(transactionID);
        }

        /// <summary>Called when [send data].</summary>
        /// <param name="waitEvent">The wait event.</param>
        /// <param name="data">The data.</param>
        protected override void OnSendData(EventWaitHandle waitEvent, byte[] data)
        {
            // The handle is reset before writing and set after OnSendData returns, whether the
            // write succeeded or not. The send uses transaction id -1.
            waitEvent.Reset();

            OnSendData(-1, data);

            waitEvent.Set();
        }

        /// <summary>Called when [send data].</summary>
        /// <param name="waitEvent">The wait event.</param>
        /// <param name="dataCollection">The data collection.</param>
        protected override void OnSendData(EventWaitHandle waitEvent, ReadOnlyCollection<byte[]> dataCollection)
        {
            waitEvent.Reset();

            OnSendData(-1, dataCollection);

            waitEvent.Set();
        }

        /// <summary>The thread process.</summary>
        /// <remarks>
        ///     Performs the main body of the work. Uses
        ///     events to know when reads and writes should
        ///     occur.
        /// </remarks>
        protected virtual void OnThreadEntry()
        {
            byte[] connectionData = null;
            bool shouldHandleData;
            var timer = new Stopwatch();

            timer.Start();

            // Each phase of an iteration checks IsInterrupted again, so a Stop issued while
            // reading or publishing ends the loop without handling further data.
            while (!IsInterrupted)
            {
                try
                {
                    // see if we are paused
                    if ((ResumeWaitEvent != null) && !ResumeWaitEvent.WaitOne(500, false))
                    {
                        // While paused, the loop wakes every 500 ms so that it can still notice an
                        // interruption.
                        continue;
                    }

                    if (IsInterrupted)
                    {
                        break;
                    }

                    connectionData = null;

                    // read stream (returns false with no data if the timeout expires)
                    shouldHandleData = ReadData(ref connectionData);

                    if (IsInterrupted)
                    {
                        break;
                    }

                    // notify about new connection status (EOF)
                    if ((connectionData == null) || (connectionData.Length == 0))
                    {
                        // When the connection has not ended, the loop checks for idle and sleeps
                        // up to 250 ms before trying the next read.
                        if (!HandleEOS())
                        {
                            CheckIdle(ConnectionStatus, timer);
                            SleepWaitEvent.WaitOne(250, false);
                        }
                        // Start resumes the stopwatch that the Reset below stopped and zeroed.
                        // Idle time therefore counts from the first empty read after the last
                        // data.
                        timer.Start();
                        continue;
                    }
                    timer.Reset();

                    if (IsInterrupted)
                    {
                        break;
                    }

                    // notify about new data
                    if (shouldHandleData)
                    {
                        // publish the received bytes if above
                        do
                        {
                            // ShouldRewind is cleared before publishing. If it is set again during
                            // publishing, the same buffer is published again.
                            ShouldRewind = false;
                            PublishDataBuffer(connectionData);
                            PublishDataBytes(connectionData);
                        }
                        while (ShouldRewind);
                    }

                    // The idle status changes to NotIdle, and is published, only when data arrives
                    // after an idle period or on the first data.
                    if (ConnectionStatus.IdleStatus != IdleStatus.NotIdle)
                    {
                        ConnectionStatus.IdleStatus = IdleStatus.NotIdle;
                        PublishStatus(ConnectionStatus);
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and the loop continues with the next read instead of
                    // ending the thread.
                    Log.Instance<StreamConnection>(this).Error(ex.Message, ex);
                }
            }

            // Runs once the loop ends, on the reader thread.
            PublishClosed();
        }

        /// <summary>Publishes the bytes.</summary>
        /// <remarks>This function also pauses if so directed.</remarks>
        /// <param name="data">The data.</param>
        protected void PublishDataBytes(byte[] data)
        {
            foreach (var b in data)
            {
                if (IsInterrupted)
                {
                    break;
                }

                // While paused, publishing waits for the resume event in 500 ms steps and returns
                // without delivering the remaining bytes if the connection is interrupted.
                while ((ResumeWaitEvent != null) && !ResumeWaitEvent.WaitOne(500, false))
                {
                    if (IsInterrupted)
                    {
                        return;
                    }
                }

                PublishData(b);
            }
        }

        /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                CloseInternal();

                if (_sleepEvent != null)
                {
                    var eventWaitHandle = _sleepEvent;

                    // The field is cleared before the event is set and closed, so later checks see
                    // null instead of a closed handle.
                    _sleepEvent = null;

                    eventWaitHandle.Set();
                    eventWaitHandle.Close();
                    eventWaitHandle = null;
                }
                if (_endOfThreadEvent != null)
                {
                    var eventWaitHandle = _endOfThreadEvent;

                    // Clearing this field makes IsInterrupted return true from then on.
                    _endOfThreadEvent = null;

                    eventWaitHandle.Set();
                    eventWaitHandle.Close();
                    eventWaitHandle = null;
                }

                if ((Stream != null) && _disposeStream)
                {
                    Stream.Dispose();
                    Stream = null;
                }
            }
        }

        private void CloseInternal()
        {
            // IsOpen is cleared before the thread stops, so any send in progress stops at its next
            // IsOpen check.
            IsOpen = false;
            Stop();
        }

        #endregion Protected Methods
    }
}
