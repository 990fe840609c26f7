namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
  using System;
  using Brimeto.BRANELOR.GalneNix.CoralReef;

  /// <summary>
  /// Basic frame of Oyster to Send data
  /// </summary>
  public abstract class FrameSendDataBase : FrameDataBase, IFrameSendData
  {
    #region Constructors

    /// <summary>
    /// Uses the base default byte order, which is not shown here and may differ from the big-endian
    /// default of received frames.
    /// </summary>
    public FrameSendDataBase()
    {
    }

    public FrameSendDataBase(ByteOrderType byteOrder) : base(byteOrder)
    {
    }

    /// <summary>
    /// Clone via copy constructor
    /// </summary>
    /// <param name="frame">Frame that want to copy from</param>
    public FrameSendDataBase(FrameSendDataBase frame) : base(frame)
    {
    }
    #endregion
    
    /// <summary>
    /// Should only complete if there is not a error
    /// </summary>
    public override void Complete()
    {
      base.Complete();
    }

    #region Add alternate usages

    /// <summary>
    /// Enable to add raw data
    /// </summary>
    /// <param name="data">the data</param>
    /// <param name="length">the length of data</param>
    public virtual void Add(byte[] data, short length)
    {

      // Grows the store by length first, so the new bytes land in its last length slots.
      AddStorage(length);
      //Copying data directly is fine, as this point no need to care byte order
      Array.Copy(data, 0, Store(), Store().Length - length, length);
      // Keeps Index in step with the appended bytes, so Index tracks the total written.
      Index += length;
    }

    /// <summary>
    /// Enable to add raw data
    /// </summary>
    /// <param name="data">the data</param>
    /// <param name="length">the length of data</param>
    /// <param name="reverse">Data value need to be reversed it true</param>
    public virtual void Add(byte[] data, short length, bool reverse)
    {
      byte[] d = data;
      if (reverse)
      {
        // Reverses a clone so that the caller's array is never modified.
        d = (byte[])data.Clone();
        Array.Reverse(d, 0, length);
      }
      this.Add(d, length);
    }
    
    #endregion

  }
}
