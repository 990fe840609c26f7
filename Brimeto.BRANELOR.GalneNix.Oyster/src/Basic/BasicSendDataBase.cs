/*
 * Base for outgoing basic data that must build its frame through ConstructFrame. The copy
 * constructor keeps the source's timestamp.
 */
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
  #region BasicSendDataBase

  public abstract class BasicSendDataBase : PublishableBase, IBasicSendData
  {
    public abstract IFrameSendData ConstructFrame();

    protected BasicSendDataBase()
    {
    }

    protected BasicSendDataBase(BasicSendDataBase other) : base(other)
    {
    }
  }

  #endregion
}
