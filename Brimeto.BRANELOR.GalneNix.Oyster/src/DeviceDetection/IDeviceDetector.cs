using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>
    /// Common interface for device detectors
    /// </summary>
    public interface IDeviceDetector
    {
        /// <summary>
        /// Usefull debug event
        /// </summary>
        event ProtectedEventHandler<IBasicReceivedData> BasicDataReceived;

        /// <summary>
        /// Completed device detection
        /// </summary>
        event ProtectedEventHandler<DeviceDetectionResult, IDeviceInfo> DetectionCompleted;

        /// <summary>
        /// Installs the recogniser.
        /// </summary>
        /// <param name="recogniser">The recogniser.</param>
		/// <exception cref="NotSupportedException">Device detector already in progress.</exception>
        void InstallRecogniser( IDeviceRecogniser recogniser );

        /// <summary>
        /// Remove all installed recognisers.
        /// </summary>
		/// <exception cref="NotSupportedException">Device detector already in progress.</exception>
        void RemoveAllRecognisers();

        /// <summary>
        /// Request device detection to commence
        /// </summary>
        /// <remarks>
        /// Will raise the following events, from another thread:
        /// - BasicDataReceived if any data is being inspected
        /// - DetectionCompleted when done
        /// </remarks>
        /// <exception cref="NotSupportedException">Device detector already in progress.</exception>
        /// <exception cref="NotSupportedException">No recognisers installed.</exception>
        /// <exception cref="NotSupportedException">No active input converters installed in a recogniser instance.</exception>
        /// <exception cref="NotSupportedException">No receivers are attempting to connect.</exception>
        void Start(IConnection connection);
    }
}
