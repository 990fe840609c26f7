namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Handler for a change of the connection state.
    /// </summary>
    public delegate void ConnectionStateChangedEventHandler(ConnectionState connectionState);

    /// <summary>
    /// Handler for a change of the hardware state.
    /// </summary>
    public delegate void HardwareStateChangedEventHandler(HardwareState hardwareState);

    /// <summary>
    /// Handler for a new heading.
    /// </summary>
    public delegate void NewHeadingEventHandler(double heading);

    /// <summary>
    /// Handler for a new position.
    /// </summary>
    public delegate void NewPositionEventHandler(GnssPosition position);

    /// <summary>
    /// Handler for a change in whether positions are being received.
    /// </summary>
    public delegate void ReceivingPositionsChangedEventHandler(bool receivingPositions);

    /// <summary>
    /// Handler for a change of the solution state.
    /// </summary>
    public delegate void SolutionStateChangedEventHandler(SolutionState solutionState);
}
