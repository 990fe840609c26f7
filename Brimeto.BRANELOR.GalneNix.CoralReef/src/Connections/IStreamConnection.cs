namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections
{
    /// <summary>
    /// A connection that reads and writes a System.IO.Stream (StreamConnection).
    /// </summary>
    public interface IStreamConnection : IConnection
    {
    }
}
