using System;
using System.Collections.ObjectModel;
using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// A byte connection to a receiver: the public surface of Connection, which NetworkConnection
    /// mirrors.
    /// </summary>
    public interface IConnection : IDisposable
    {
        event ProtectedEventHandler Opened;
        event ProtectedEventHandler Closed;
        event ProtectedEventHandler<byte> DataReceived;
        /// <summary>
        /// RTCInternetEngine listens on this whole-buffer event, not on the per-byte DataReceived.
        /// </summary>
        event ProtectedEventHandler<byte[]> DataBufferReceived;
        event ProtectedEventHandler<ConnectionStatus> StatusChanged;
        event ProtectedEventHandler<int> TransactionCompleted;
        event ProtectedEventHandler<int> TransactionFailed;
        /// <summary>
        /// The argument is true when the connection ended unexpectedly. RTCInternetEngine reports
        /// that case as ConnectionDropped.
        /// </summary>
        event ProtectedEventHandler<bool> EndOfConnection;

        bool IsOpen { get; }

        bool CanSendData { get; }

        string Name { get; }

        ConnectionSettings Settings { get; set; }

        bool IsSuspended { get; }

        WorkQueue WorkQueue { get; }

        EventWaitHandle EndOfConnectionEvent { get; }

        bool Open();

        void Close();

        void Rewind();

        void Suspend();

        void Resume();

        /// <summary>
        /// RTCInternetEngine treats a true result as sent, and only then restarts its GGA interval.
        /// </summary>
        bool SendData(byte[] data);

        bool SendData(int transactionID, byte[] data);

        bool SendData(int transactionID, ReadOnlyCollection<byte[]> dataCollection);

        bool SendData(EventWaitHandle waitEvent, byte[] data);

        bool SendData(EventWaitHandle waitEvent, ReadOnlyCollection<byte[]> dataCollection);
    }
}
