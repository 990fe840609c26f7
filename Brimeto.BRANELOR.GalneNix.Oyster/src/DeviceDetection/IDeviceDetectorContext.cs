using System;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.SendData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>
    /// A Device Detector Context
    /// </summary>
    public interface IDeviceDetectorContext : IDisposable
    {
        /// <summary>
        /// Device detection succeeded
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> Detected;
        
        /// <summary>
        /// Device detection sent wrong reply
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> NotDetected;

        /// <summary>
        /// Device detection error the device is not supported
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> NotSupported;

        /// <summary>
        /// Raised when a device answered but its firmware or chipset is not supported; maps to
        /// DeviceDetectionResult.FirmwareCheckFailed. It is published through
        /// PublishFailedFirmwareCheck.
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> FailedFirmwareCheck;

        /// <summary>
        /// Device detection was aborted
        /// </summary>
        event ProtectedEventHandler<IDeviceInfo> Aborted;

        /// <summary>
        /// Current operational state
        /// </summary>
        DeviceDetectorState State { get; set; }

        /// <summary>
        /// Change in operational state
        /// </summary>
        /// <param name="newState">New operational state</param>
        /// <param name="param">Parameters of change</param>
        void Change(DeviceDetectorState newState, DeviceDetectorStateData param);

        /// <summary>
        /// Publish that the device was detected
        /// </summary>
        /// <param name="deviceInfo"></param>
        void PublishDetected(IDeviceInfo deviceInfo);

        /// <summary>
        /// Publish that the device was not detected
        /// </summary>
        /// <param name="deviceInfo"></param>
        void PublishNotDetected(IDeviceInfo deviceInfo);

        /// <summary>
        /// Publish that the device is not supported
        /// </summary>
        /// <param name="deviceInfo"></param>
        void PublishNotSupported(IDeviceInfo deviceInfo);
        

        /// <summary>
        /// Publish that the firmware check failed
        /// </summary>
        /// <param name="deviceInfo"></param>
        void PublishFailedFirmwareCheck(IDeviceInfo deviceInfo);
        
        /// <summary>
        /// Publish that detection was aborted
        /// </summary>
        /// <param name="deviceInfo"></param>
        void PublishAborted(IDeviceInfo deviceInfo);

        /// <summary>
        /// Start the per-attempt timer
        /// </summary>
        /// <param name="timeoutPeriod">Duration of timer before timeout in ms</param>
        void StartAttemptTimer(int timeoutPeriod);

        /// <summary>
        /// Stop the per-attempt timer
        /// </summary>
        void StopAttemptTimer();
    }
}
