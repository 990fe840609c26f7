using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.IO;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC.SendData;
using GpsConstants = Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceiverCapabilitiesConstants;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
    /// <summary>
    /// GNSS Engine
    /// </summary>
    public interface IGNSSEngine : IGNSSEngineCore, IDisposable
    {
        /// <summary>
        /// The sendable RTC subscriptions settings
        /// </summary>
        IRealtimeSettings RealtimeSettings { get; set; }

        /// <summary>
        /// Configures the settings for sending NMEA messages.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="NotSupportedException">Unable to configure NMEA settings.</exception>
        void ConfigureNMEASettings(INMEASettings settings);

        /// <summary>
        /// Installs the option.
        /// </summary>
        /// <param name="optionKey">The option key.</param>
        void InstallOption(string optionKey);

        /// <summary>
        /// Sends a reset to the receiver.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sends a power-down to the receiver.
        /// </summary>
        void PowerDown();
    }

    /// <summary>
    /// Connection to the GNSS Engine
    /// </summary>
    public interface IGNSSEngineConnection
    {
        /// <exception cref="AccessViolationException">An attempt to read or write protected memory is ordinarily an indication that other memory is corrupt.</exception>
        /// <exception cref="ArgumentException">One or more of the arguments is invalid.</exception>
        /// <exception cref="ArgumentNullException">Value cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be a non-negative number.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Value must be greater than or equal to 0.</exception>
        /// <exception cref="Exception">Specified event type is wrong, the sender must pass ConnectFailedReason as a type parameter.</exception>
        /// <exception cref="Exception">An iteration included a malformed pair.</exception>
        /// <exception cref="ExecutionEngineException">There is an internal error in the execution engine of the common language runtime.</exception>
        /// <exception cref="InvalidOperationException">An iterator is invalid because its underlying collection was modified after the iterator was created.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurs, such as the specified file cannot be found.</exception>
        /// <exception cref="NotSupportedException">You attempted to invoke an abstract method. Calling abstract methods is not supported.</exception>
        /// <exception cref="NotSupportedException">You attempted to call an unimplemented interface method.</exception>
        /// <exception cref="TypeLoadException">Loader encountered a type load.</exception>
        /// <exception cref="TypeLoadException">No corresponding native function was found to call.</exception>
        event ProtectedEventHandler<ConnectFailedReason> ConnectFailed;

        /// <summary>
        /// Connect to the GNSS engine
        /// </summary>
        /// <param name="connection">The connection to the device.</param>
        /// <exception cref="AccessViolationException">An attempt to read or write protected memory is ordinarily an indication that other memory is corrupt.</exception>
        /// <exception cref="AggregateException">An error has occurred.</exception>
        /// <exception cref="AggregateException">One or more errors occurred.</exception>
        /// <exception cref="ArgumentException">A type parameter is specified for a non-generic delegate</exception>
        /// <exception cref="ArgumentNullException">Value cannot be null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The action result for the task is less than zero.</exception>
        /// <exception cref="DeviceDetectionException">No active input converters installed in a recogniser instance.</exception>
        /// <exception cref="DeviceDetectionException">No receivers are attempting to connect.</exception>
        /// <exception cref="DeviceDetectionException">No recognisers installed.</exception>
        /// <exception cref="DeviceDetectionException">Device detector already in progress.</exception>
        /// <exception cref="ExecutionEngineException">There is an internal error in the execution engine of the common language runtime.</exception>
        /// <exception cref="InvalidOperationException">An iterator is invalid because its underlying collection was modified after the iterator was created.</exception>
        /// <exception cref="InvalidOperationException">An operation is not valid for the object's current state.</exception>
        /// <exception cref="InvalidOperationException">Attempted to register event earlier than the minimum required.</exception>
        /// <exception cref="InvalidOperationException">No subscribers are registered for this event.</exception>
        /// <exception cref="InvalidOperationException">The event cannot be raised as the expected result value of the handler does not match the actual value.</exception>
        /// <exception cref="MissingMethodException">The method or operation is not implemented.</exception>
        /// <exception cref="TypeInitializationException">The type initializer throws an exception.</exception>
        void Connect(IConnection connection);

        /// <summary>
        /// Disconnect from the device
        /// </summary>
        /// <exception cref="AccessViolationException">An attempt to read or write protected memory is ordinarily an indication that other memory is corrupt.</exception>
        /// <exception cref="ExecutionEngineException">There is an internal error in the execution engine of the common language runtime.</exception>
        void Disconnect();
    }


    /// <summary>
    /// Core read-only view of a connected receiver, shared by the engine and its events.
    /// RealtimeSettings here is get-only and holds what the receiver reports; IGNSSEngine
    /// redeclares it with a setter for what will be sent, so code holding an IGNSSEngine must cast
    /// to IGNSSEngineCore to read the reported value.
    /// </summary>
    public interface IGNSSEngineCore : IReceiverStatusEvents, IEpochDataEvents, IRealtimeStatusEvents
    {
        /// <summary>
        /// Occurs when connects underlaying device.
        /// </summary>
        event ProtectedEventHandler<IReceiverInfo, IReceiverCapabilities> Connected;

        /// <summary>
        /// Occurs when disconnects underlaying device.
        /// </summary>
        event ProtectedEventHandler<DisconnectedReason> Disconnected;

        /// <summary>
        /// Actual RTC subscriptions reported by the receiver
        /// </summary>
        IRealtimeSettings RealtimeSettings { get; }

        /// <summary>
        /// Is the receiver connected and ready to send and receive commands
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// The connected receiver's details
        /// </summary>
        IReceiverInfo ReceiverInfo { get; }

        /// <summary>
        /// The connected receiver's capabilities
        /// </summary>
        IReceiverCapabilities ReceiverCapabilities { get; }

        /// <summary>
        /// The connected receiver's hardware status
        /// </summary>
        /// <value>
        /// The hardware status.
        /// </value>
        IHardwareStatus HardwareStatus { get; }

        /// <summary>
        /// The receiver time in GPS week and seconds (GPST)
        /// </summary>
        IWeekTime WeekTime { get; }

        /// <summary>
        /// The track state information reported by the receiver
        /// </summary>
        ITrackingState TrackingState { get; }

        /// <summary>
        /// The computed position solution reported by the receiver.
        /// </summary>
        /// <remarks>
        /// In most cases this will be a WGS-84 geodetic position (latitude, longitude, ellipsoidal height) with the origin in the centre of the WGS-84 ellipsoid
        /// </remarks>
        IPositionSolution PositionSolution { get; }

        /// <summary>
        /// Latest correction status in general form, with age and station ID. The values are
        /// meaningful only while IsConnected is true.
        /// </summary>
        IRTCStatus RTCStatus { get; }
        /// <summary>
        /// Status of the internet correction link: server type, connection error, bytes received
        /// and time connected.
        /// </summary>
        IRTCStatusInternet InternetStatus { get; }
        /// <summary>
        /// Status of the OmniSTAR satellite correction service.
        /// </summary>
        IRTCStatusOmniSTAR OmniSTARStatus { get; }
        /// <summary>
        /// Status of the SBAS satellites in use.
        /// </summary>
        IRTCStatusSBAS SBASStatus { get; }
        /// <summary>
        /// Reference frame and epoch status as reported by the receiver, including velocities.
        /// </summary>
        IRTCStatusITRFEpoch ITRFEpochStatus { get; }
        /// <summary>
        /// RTX subscription status keyed by RTXType, so each subscription type holds at most one
        /// entry. The dictionary is read-only to callers.
        /// </summary>
        ReadOnlyDictionary<RTXType, IRTCStatusRTXSubscription> RTXSubscriptionStatus { get; }
    }
}
