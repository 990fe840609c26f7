/*
 * Extends a frame device with basic-data events. Opening starts an idle timer. Each converter
 * installed here routes its received data through a filter before publishing it. Closing, or
 * finalizing, stops the timer and suspends the connection. Subclasses react to idle ticks by
 * overriding OnIdleTimeout.
 */
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
  #region BasicDeviceBase

  public abstract class BasicDeviceBase: FrameDeviceBase, IBasicDevice
  {
    public virtual event ProtectedEventHandler<IBasicReceivedData> BasicDataReceived;
    public virtual event ProtectedEventHandler<IBasicSendData> BasicDataSent;

    protected Timer IdleTimer
    {
      get; private set;
    }

    public override void Open(IConnection connection)
    {
      base.Open(connection);

      // Due time 0 makes the first idle callback fire at once, and it then repeats every
      // Connection.Settings.IdleTimeout.
      IdleTimer = new Timer(IdleTimeoutHandler, null, 0, Connection.Settings.IdleTimeout);
    }

    public override void Close()
    {
      // Stops the timer and suspends the connection before the base close runs.
      CloseInternal();
      base.Close();
    }

    public virtual void InstallInputConverter(IBasicInputConverter converter)
    {
      // Received basic data then reaches OnBasicDataReceived, which filters it before publishing.
      converter.BasicDataReceived += OnBasicDataReceived;
      base.InstallInputConverter(converter);
    }

    #region Helper members

    protected void IdleTimeoutHandler(object state)
    {
      OnIdleTimeout();
    }

    protected virtual void OnIdleTimeout()
    {
    }

    protected void OnBasicDataReceived(IBasicReceivedData data)
    {
      if (Filter(data)) return;
      PublishBasicReceivedData(data);
    }

    protected void OnBasicDataSent(IBasicSendData data)
    {
      PublishBasicSendData(data);
    }

    /// <summary>
    /// Returning true drops the item, so data passes only while the device is open and the item
    /// reports IsValid.
    /// </summary>
    protected virtual bool Filter(IBasicReceivedData data)
    {
      //basic data may be validated at a higher level
      if (IsOpen && ((IBasicData)data).IsValid) return false;
      return true;
    }

    protected void PublishBasicReceivedData(IBasicReceivedData data)
    {
      BasicDataReceived.Publish(data);
    }

    protected void PublishBasicSendData(IBasicSendData data)
    {
      BasicDataSent.Publish(data);
    }

    protected override void Dispose(bool disposing)
    {
      // CloseInternal runs here only on the finalizer path, when disposing is false.
      if (!disposing) CloseInternal();
      base.Dispose(disposing);
    }

    private void CloseInternal()
    {
      // The null check lets both Close and Dispose call this without disposing the timer twice.
      if (IdleTimer != null)
      {
        IdleTimer.Dispose();
        IdleTimer = null;
      }

      if (Connection != null) Connection.Suspend();
    }

    #endregion
  }

  #endregion
}
