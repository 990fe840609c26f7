namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// State of the connection to a position source.
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// The explicit values are set by hand. Append new states rather than renumbering existing
        /// ones.
        /// </summary>
        Disconnected = 0,
        Disconnecting = 1,
        Connecting = 2,
        Connected = 3,
        Failed = 4,
        LinkDown = 5,
    }
}
