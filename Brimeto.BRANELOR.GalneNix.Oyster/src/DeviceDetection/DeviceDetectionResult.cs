namespace Brimeto.BRANELOR.GalneNix.Oyster.DeviceDetection
{
    /// <summary>
    /// Result passed with IDeviceDetector.DetectionCompleted. Only Detected means a device can be
    /// used; the other values give the reason it cannot.
    /// </summary>
    public enum DeviceDetectionResult
    {
        /// <summary>
        /// Detection succeeded
        /// </summary>
        Detected,

        /// <summary>
        /// Detection failed
        /// </summary>
        NotDetected,

        /// <summary>
        /// The device was detected but does not support detector's protocol
        /// </summary>
        NotSupported,

        /// <summary>
        /// The device firmare/chipset is not supported
        /// </summary>
        FirmwareCheckFailed,

        /// <summary>
        /// Detection aborted
        /// </summary>
        Aborted
    }
}
