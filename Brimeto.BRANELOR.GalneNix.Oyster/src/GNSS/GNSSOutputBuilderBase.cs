/*
 * Base for GNSS output builders. Configure and Request pass their argument to the subclass's
 * OnConfigure or OnRequest only when the connection exists, is open and can send. Otherwise they
 * return without doing anything.
 */
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  public abstract class GNSSOutputBuilderBase : BasicOutputBuilderBase
  {
    protected abstract void OnConfigure(IGNSSSendData settings);
    protected abstract void OnRequest(IGNSSRequest request);
    public GNSSOutputBuilderBase(IConnection connection) : base(connection)
    {
    }
    public void Configure(IGNSSSendData settings)
    {
      if (Connection == null || !Connection.IsOpen || !Connection.CanSendData) return;
      OnConfigure(settings);
    }
    public void Request(IGNSSRequest request)
    {
      if (Connection == null || !Connection.IsOpen || !Connection.CanSendData) return;
      OnRequest(request);
    }
  }
}
