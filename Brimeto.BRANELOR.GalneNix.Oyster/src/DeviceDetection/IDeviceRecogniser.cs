using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>
    /// Device Recogniser interface
    /// </summary>
    /// <remarks>
    /// The recogniser has several roles:
    /// It identifies the receiver model being victimised
    /// It allows events to be raised to allow UIs to prompt the user to enter the device.CoralReef
    /// If a valid connection if found, it allows access to the ports that are communicatin with the device
    /// </remarks>
    public interface IDeviceRecogniser
    {
        /// <summary>
        /// Device was recognised
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> Recognised;

        /// <summary>
        /// Device is recognised but not supported
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> NotSupported;

        /// <summary>
        /// Recogniser's description, e.g., Bond-compatible device detection, via GetRecommendations
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Connector installed by this recogniser for data conversion
        /// </summary>
        ReadOnlyCollection<IBasicInputConverter> InputConverters { get; }

        /// <summary>
        /// Will be invoked when the recogniser is installed
        /// </summary>
        void OnInstalled();

        /// <summary>
        /// Prompt the user to enter their device
        /// </summary>
        /// <remarks>
        /// Provided for UIs to prompt user to enter their device. For non-interactive recognisers, this is a no-op.
        /// </remarks>
        void PromptDevice();

        /// <summary>
        /// Set the underlying connection
        /// </summary>
        /// <param name="connection">The connection to set</param>
        void SetConnection(IConnection connection);

        /// <summary>
        /// Access the connection which was associated with the device
        /// </summary>
        IConnection Connection { get; }

        /// <summary>
        /// Minimum time to elapse before this recogniser decides a receiver will not respond
        /// </summary>
        int MinAttemptTimeMS { get; }
    }
}
