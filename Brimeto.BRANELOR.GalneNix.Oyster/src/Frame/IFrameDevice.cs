using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// A Frame Device.
    /// </summary>
    /// <remarks>
    /// Interface between user application and hardware devices
    /// Provides active coordination during transmission and receipt
    /// </remarks>
    public interface IFrameDevice : IDisposable
    {
        /// <summary>
        /// A device has been opened
        /// </summary>
        event ProtectedEventHandler Opened;

        /// <summary>
        /// A device has been closed
        /// </summary>
        event ProtectedEventHandler Closed;

        /// <summary>
        /// An IO timeout has occurred
        /// </summary>
        event ProtectedEventHandler TimeoutOccurred;

        /// <summary>
        /// Frame Data has been received
        /// </summary>
        event ProtectedEventHandler<IFrameReceivedData> FrameDataReceived;

        /// <summary>
        /// Frame Data has been sent
        /// </summary>
        event ProtectedEventHandler<IFrameSendData> FrameDataSent;

        /// <summary>
        /// A byte has been sent to be ignored
        /// </summary>
        event ProtectedEventHandler<int> UnknownDataReceived;

        /// <summary>
        /// A transaction has been completed
        /// </summary>
        event ProtectedEventHandler<int> TransactionCompleted;

        /// <summary>
        /// A transaction has failed
        /// </summary>
        event ProtectedEventHandler<int> TransactionFailed;

        /// <summary>
        /// The current connection
        /// </summary>
        IConnection Connection { get; }

        /// <summary>
        /// Work queue
        /// </summary>
        WorkQueue WorkQueue { get; }

        /// <summary>
        /// Is the underlying device open
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Open a connection to the device
        /// </summary>
        /// <param name="connection">Connection to open</param>
        /// <remarks>
        /// At present Condition handling above should stop multiple connection attempts
        /// - Recognisers must wait until device has been opened before attempting to connect
        /// - Similarly for routers, et al
        /// </remarks>
        void Open(IConnection connection);

        /// <summary>
        /// Close the connection to the device
        /// </summary>
        /// <remarks>
        /// At present Condition handling above should stop multiple attempts to close
        /// the undelying connection.
        /// </remarks>
        void Close();

        /// <summary>
        /// Install an input converter
        /// </summary>
        /// <param name="converter">Converter to install</param>
        void InstallInputConverter(IFrameInputConverter converter);
    }
}
