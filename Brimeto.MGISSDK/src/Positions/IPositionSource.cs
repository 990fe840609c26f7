using System;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// A source of GNSS positions, such as a receiver.
    /// </summary>
    public interface IPositionSource : IDisposable
    {
        /// <summary>
        /// Occurs when a new position is received.
        /// </summary>
        event NewPositionEventHandler NewPosition;

        /// <summary>
        /// Occurs when a new heading is received.
        /// </summary>
        event NewHeadingEventHandler NewHeading;

        /// <summary>
        /// Occurs when the source starts or stops receiving positions.
        /// </summary>
        event ReceivingPositionsChangedEventHandler ReceivingPositionsChanged;

        /// <summary>
        /// Occurs when the connection state changes.
        /// </summary>
        event ConnectionStateChangedEventHandler ConnectionStateChanged;

        /// <summary>
        /// Occurs when the solution state changes.
        /// </summary>
        event SolutionStateChangedEventHandler SolutionStateChanged;

        /// <summary>
        /// Occurs when the hardware state changes.
        /// </summary>
        event HardwareStateChangedEventHandler HardwareStateChanged;

        /// <summary>
        /// Gets whether the source supports real-time corrections.
        /// </summary>
        bool SupportsRealTimeCorrections { get; }

        /// <summary>
        /// Gets whether the source reports the satellite count.
        /// </summary>
        bool SupportsSatelliteCount { get; }

        /// <summary>
        /// Gets whether the source reports dilutions of precision.
        /// </summary>
        bool SupportsDops { get; }

        /// <summary>
        /// Gets whether the source reports its battery level.
        /// </summary>
        bool SupportsBatteryLevel { get; }

        /// <summary>
        /// Gets the identification of the receiver.
        /// </summary>
        string ReceiverIdentification { get; }

        /// <summary>
        /// Gets the receiver id.
        /// </summary>
        int ReceiverDatID { get; }

        /// <summary>
        /// Gets the connection state.
        /// </summary>
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Gets the solution state.
        /// </summary>
        SolutionState SolutionState { get; }

        /// <summary>
        /// Gets the hardware state.
        /// </summary>
        HardwareState HardwareState { get; }

        /// <summary>
        /// Gets or sets the antenna settings.
        /// </summary>
        AntennaSettings AntennaSettings { get; set; }

        /// <summary>
        /// Connects to the source.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects from the source.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Gets whether the source is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets whether positions are being received.
        /// </summary>
        bool ReceivingPositions { get; }

        /// <summary>
        /// Gets the most recent position.
        /// </summary>
        GnssPosition MostRecentPosition { get; }

        /// <summary>
        /// Gets the most recent heading.
        /// </summary>
        double MostRecentHeading { get; }

        /// <summary>
        /// Starts logging to the given file.
        /// </summary>
        /// <param name="fileName">Name of the log file.</param>
        /// <returns>Whether logging was started.</returns>
        bool StartLogging(string fileName);

        /// <summary>
        /// Stops logging.
        /// </summary>
        void StopLogging();

        /// <summary>
        /// Gets whether the source is logging.
        /// </summary>
        bool IsLogging { get; }

        /// <summary>
        /// Gets whether the receiver is a SiRF receiver.
        /// </summary>
        bool IsReceiverSiRF { get; }
    }
}
