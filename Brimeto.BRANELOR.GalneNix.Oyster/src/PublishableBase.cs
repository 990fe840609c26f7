/*
 * Base for publishable items whose validity is tied to having a timestamp. Clone is left to
 * subclasses.
 */
using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster
{
  #region PublishableBase

  public abstract class PublishableBase : IPublishable, ICloneable
  {
    public abstract object Clone();

    #region IPublishable Members

    public ITimestamp Timestamp
    {
      get; set;
    }

    public virtual bool IsValid
    {
      get
      {
        if (Timestamp == null) return false;
        return true;
      }

      set
      {
        // Setting true replaces any existing timestamp with a new one. Setting false clears it, so
        // IsValid reads false.
        if (value) Timestamp = new Timestamp();
        else Timestamp = null;
      }
    }

    #endregion

    public PublishableBase()
    {
    }

    protected PublishableBase(PublishableBase baseObject)
    {
      // The copy takes the source's Timestamp, so it has the same validity.
      Timestamp = baseObject.Timestamp;
    }
  }

  #endregion
}
