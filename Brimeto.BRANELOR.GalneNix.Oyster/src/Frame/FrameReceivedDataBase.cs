namespace Brimeto.BRANELOR.GalneNix.Oyster.Frame
{
  using System;
  using Brimeto.BRANELOR.GalneNix.CoralReef;

  /// <summary>
  /// Basic frame of Oyster to receive data
  /// </summary>
  public abstract class FrameReceivedDataBase : FrameDataBase, IFrameReceivedData
  {
    #region Public Properties

    /// <summary>
    /// ID carried in frame
    /// </summary>
    public byte ID
    {
      // Settable by derived frames only, so each frame type decides how the ID is parsed from its
      // own header.
      get;
      protected set;
    }

    /// <summary>
    /// The Index of the first byte of payload
    /// </summary>
    public int PayloadStartIndex
    {
      // Offset into the stored bytes where the payload begins; set by the derived frame while it
      // parses the header.
      get;
      protected set;
    }

    /// <summary>
    /// The length of Payload carried in frame
    /// </summary>
    public int PayloadLength
    {
      get;
      protected set;
    }

    /// <summary>
    /// Get the count of completed msgs
    /// </summary>
    public uint CompletedFramesCount
    {
      // Only Complete() changes this, so it counts successful completions over the life of this
      // object; Reset does not clear it.
      get;
      private set;
    }
    #endregion

    #region Constructors

    /// <summary>
    /// With no byte order given, received frames default to big-endian.
    /// </summary>
    public FrameReceivedDataBase()
      : base(ByteOrderType.BigEndian)
    {
    }

    public FrameReceivedDataBase(ByteOrderType byteOrder)
      : base(byteOrder)
    {
    }
    #endregion

    #region IReceivedFrame implements

    /// <summary>
    /// Should only complete if there is not a error
    /// </summary>
    public override void Complete()
    {
      // Counted before base.Complete() runs, so the count already includes this frame while the
      // base completion work runs.
      CompletedFramesCount++;
      base.Complete();
    }

    /// <summary>
    /// Adds one received byte. Frames with their own framing (DCOL, GSOF, NMEA, SiRF) override this;
    /// the base only stores the byte.
    /// </summary>
    public virtual FrameReceivedState Build(byte data)
    {
      Add(data);
      return FrameReceivedState.ValidData;
    }

    /// <summary>
    /// Reset frame
    /// </summary>
    public override void Reset()
    {
      // Resetting leaves CompletedFramesCount untouched, so the count keeps growing across frames.
      base.Reset();
    }

    /// <summary>
    /// Enable to get raw data from frame
    /// </summary>
    /// <param name="length">The returned data length</param>
    /// <returns>Data return</returns>
    public byte[] GetValue(int length)
    {
      // Nothing has been stored yet, so there is nothing to read and the cursor stays where it is.
      if (Store() == null)
      {
        return null;
      }

      byte[] data = new byte[length];
      // Reads from the current Index; a length that runs past the end of the store makes
      // Array.Copy throw, and Index is not advanced in that case.
      Array.Copy(Store(), Index, data, 0, length);
      // The byte swap depends on how the frame's declared order compares with the host order, so
      // callers receive bytes already arranged for BitConverter.
      if (ByteOrdering.SystemOrder != this.ByteOrder)
      {
        Array.Reverse(data);
      }

      // Moves the read cursor forward, so successive reads consume the frame in order. For
      // example, reading a short and then an int from Index 0 leaves Index at 6.
      Index += length;
      return data;
    }

    /// <summary>
    /// Enable to get raw data from frame
    /// </summary>
    /// <param name="length">The returned data length</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>Data return</returns>
    public byte[] GetValue(int length, bool reverse)
    {
      // The optional reverse is applied after the byte-order handling above, so passing true swaps
      // the bytes a second time.
      byte[] data = GetValue(length);
      if (reverse)
      {
        Array.Reverse(data);
      }

      return data;
    }

    /// <summary>
    /// Enable to get raw data from frame
    /// </summary>
    /// <param name="data">Data return out</param>
    /// <param name="length">The returned data length</param>
    public void GetValue(out byte[] data, int length)
    {
      data = GetValue(length);
    }

    /// <summary>
    /// Enable to get raw data from frame
    /// </summary>
    /// <param name="data">Data return out</param>
    /// <param name="length">The returned data length</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out byte[] data, int length, bool reverse)
    {
      data = GetValue(length, reverse);
    }
    #endregion

    /// <summary>
    /// Enable to get one Byte value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out byte numval)
    {
      // Single bytes need no byte-order handling; this indexes the store directly and advances the
      // cursor by one.
      numval =this.Store()[Index++];
    }

    /// <summary>
    /// Enable to get one Int16 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out short numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one Int16 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out short numval, bool reverse)
    {
      // Consumes sizeof(short) = 2 bytes from the cursor; the other typed readers below follow the
      // same pattern with their own sizes.
      byte[] data = GetValue(sizeof(short), reverse);
      numval = BitConverter.ToInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt16 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out ushort numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one UInt16 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out ushort numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(ushort), reverse);
      numval = BitConverter.ToUInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one Int32 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out int numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one Int32 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out int numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(int), reverse);
      numval = BitConverter.ToInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt32 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out uint numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one UInt32 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out uint numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(uint), reverse);
      numval = BitConverter.ToUInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one Int64 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out long numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one Int64 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out long numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(long), reverse);
      numval = BitConverter.ToInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt64 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out ulong numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one UInt64 value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out ulong numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(ulong), reverse);
      numval = BitConverter.ToUInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one Single value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out float numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one Single value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out float numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(float), reverse);
      numval = BitConverter.ToSingle(data, 0);
    }

    /// <summary>
    /// Enable to get one Double value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    public void GetValue(out double numval)
    {
      this.GetValue(out numval, false);
    }

    /// <summary>
    /// Enable to get one Double value from frame
    /// </summary>
    /// <param name="numval">value out at internal</param>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    public void GetValue(out double numval, bool reverse)
    {
      byte[] data = GetValue(sizeof(double), reverse);
      numval = BitConverter.ToDouble(data, 0);
    }
    #region GetValue alternate usages

    /// <summary>
    /// Enable to get one Int16 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public short GetInt16Value()
    {
      // Same as GetValue(out short) without the extra reverse; returns the value instead of using
      // an out parameter.
      byte[] data = GetValue(sizeof(short));
      return BitConverter.ToInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one Int16 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public short GetInt16Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(short), reverse);
      return BitConverter.ToInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt16 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public ushort GetUInt16Value()
    {
      byte[] data = GetValue(sizeof(ushort));
      return BitConverter.ToUInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt16 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public ushort GetUInt16Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(ushort), reverse);
      return BitConverter.ToUInt16(data, 0);
    }

    /// <summary>
    /// Enable to get one Int32 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public int GetInt32Value()
    {
      byte[] data = GetValue(sizeof(int));
      return BitConverter.ToInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one Int32 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public int GetInt32Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(int), reverse);
      return BitConverter.ToInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt32 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public uint GetUInt32Value()
    {
      byte[] data = GetValue(sizeof(uint));
      return BitConverter.ToUInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt32 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public uint GetUInt32Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(uint), reverse);
      return BitConverter.ToUInt32(data, 0);
    }

    /// <summary>
    /// Enable to get one Int64 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public long GetInt64Value()
    {
      byte[] data = GetValue(sizeof(long));
      return BitConverter.ToInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one Int64 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public long GetInt64Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(long), reverse);
      return BitConverter.ToInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt64 value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public ulong GetUInt64Value()
    {
      byte[] data = GetValue(sizeof(ulong));
      return BitConverter.ToUInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one UInt64 value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public ulong GetUInt64Value(bool reverse)
    {
      byte[] data = GetValue(sizeof(ulong), reverse);
      return BitConverter.ToUInt64(data, 0);
    }

    /// <summary>
    /// Enable to get one Single value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public float GetSingleValue()
    {
      byte[] data = GetValue(sizeof(float));
      return BitConverter.ToSingle(data, 0);
    }

    /// <summary>
    /// Enable to get one Single value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public float GetSingleValue(bool reverse)
    {
      byte[] data = GetValue(sizeof(float), reverse);
      return BitConverter.ToSingle(data, 0);
    }

    /// <summary>
    /// Enable to get one Double value from frame
    /// </summary>
    /// <returns>value returned</returns>
    public double GetDoubleValue()
    {
      byte[] data = GetValue(sizeof(double));
      return BitConverter.ToDouble(data, 0);
    }

    /// <summary>
    /// Enable to get one Double value from frame
    /// </summary>
    /// <param name="reverse">If true, will reverse the data bytes; false by default</param>
    /// <returns>value returned</returns>
    public double GetDoubleValue(bool reverse)
    {
      byte[] data = GetValue(sizeof(double), reverse);
      return BitConverter.ToDouble(data, 0);
    }

    #endregion
    /// <summary>
    /// Clone via copy contructor
    /// </summary>
    /// <param name="other">The other mmsg that want to copy from</param>
    protected FrameReceivedDataBase(FrameReceivedDataBase other)
      : base(other)
    {
      // This check runs after base(other) has already received the argument.
      if (other == null)
      {
        throw new ArgumentNullException("other");
      }
      
      // The completion count is carried into the clone, so a copied frame keeps counting from the
      // original's total.
      CompletedFramesCount = other.CompletedFramesCount;
    }
  }
}
