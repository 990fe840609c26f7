namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// Which side of a connection failed. NoError is the first member, so it is also the default
    /// value.
    /// </summary>
    public enum ErrorStatus
    {
        NoError,
        ReadError,
        WriteError,
        TransmitError
    }
}
