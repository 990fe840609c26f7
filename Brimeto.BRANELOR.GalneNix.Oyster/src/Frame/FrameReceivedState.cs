namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// Valid and Invalid states detectable during
    /// receiving of a specific frame
    /// </summary>
    public enum FrameReceivedState
    {
        /// <summary>
        /// Unknown
        /// </summary>
        None,

        /// <summary>
        /// Valid
        /// </summary>
        ValidData,

        /// <summary>
        /// Generally Invalid
        /// </summary>
        InvalidData,

        /// <summary>
        /// Invalid Frame ID
        /// </summary>
        InvalidID,

        /// <summary>
        /// Invalid Payload Length
        /// </summary>
        InvalidLength,

        /// <summary>
        /// Invalid Checksum
        /// </summary>
        InvalidChecksum,

        /// <summary>
        /// Valid Checksum doesn't match
        /// </summary>
        ChecksumMismatch,

        /// <summary>
        /// Missing Frame Terminator
        /// </summary>
        MissingTerminator,
    }
}
