namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// Idle: no data for the connection's IdleTimeout; NotIdle: data arrived since.
    /// </summary>
    public enum IdleStatus
    {
        eUnknown,
        Idle,
        NotIdle
    }
}
