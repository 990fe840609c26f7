namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
    /// <summary>
    /// Received Frame state
    /// </summary>
    /// <remarks>
    /// The frame building events are intended to be used purely in working
    /// out when to publish state for diagnostics and timeout error handling
    /// No handling should occur based on these state values.
    /// The only error condition that is worth handling in the frame building
    /// is the timeout condition, but this is calculated using publsished state
    /// on the diagnostics device
    /// </remarks>
    public enum FrameBuildState
    {
        /// <summary>
        /// Not building a frame
        /// </summary>
        None,

        /// <summary>
        /// Unknown Data
        /// </summary>
        UnknownData,

        /// <summary>
        /// Partial Frame
        /// </summary>
        PartialFrame,

        /// <summary>
        /// Complete Frame
        /// </summary>
        CompleteFrame
    }
}
