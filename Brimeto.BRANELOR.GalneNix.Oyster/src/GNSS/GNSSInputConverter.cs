/*
 * Feeds incoming bytes one at a time into the inherited pending frame and reports how far frame
 * building has got. When a byte completes the frame, the frame is published, given to the basic
 * factory if one is set, and then reset. Each received data object goes first to the base handling
 * and then to the GNSS factory, and four exception types from that factory are logged instead of
 * being thrown.
 */
using System;

using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
using Brimeto.BRANELOR.GalneNix.Oyster.Frame;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  public class GNSSInputConverter<FrameType, DataType> : BasicInputConverter<FrameType, DataType>
    where FrameType : IFrameReceivedData, new()
    where DataType : IBasicReceivedData<FrameType>, new()
  {
    protected IGNSSReceivedDataFactory<FrameType, DataType> GNSSFactory { get; private set; }
    public GNSSInputConverter(IBasicReceivedDataFactory<FrameType, DataType> basicFactory, IGNSSReceivedDataFactory<FrameType, DataType> gnssFactory) :
      base(basicFactory)
    {
      GNSSFactory = gnssFactory;
    }
    public override FrameBuildState Process(byte data)
    {
      // Every Build result except ValidData leaves this as UnknownData, so all of the
      // invalid-frame states return the same value.
      var frameState = FrameBuildState.UnknownData;
      switch (PendingFrame.Build(data))
      {
        case FrameReceivedState.ValidData:
          frameState = FrameBuildState.PartialFrame;
          // For example, a valid byte that is not the last one returns PartialFrame, and the byte
          // that finishes the frame returns CompleteFrame.
          if (PendingFrame.IsComplete)
          {
            frameState = FrameBuildState.CompleteFrame;
            Publish(PendingFrame);
            if (BasicFactory != null) BasicFactory.OnDataReceived(PendingFrame);
            // Reset runs last so that Publish and the factory both see the finished frame before
            // it is cleared for the next byte.
            PendingFrame.Reset();
          }
          break;
        case FrameReceivedState.None:
          break;
        case FrameReceivedState.InvalidData:
          break;
        case FrameReceivedState.InvalidID:
          break;
        case FrameReceivedState.InvalidLength:
          break;
        case FrameReceivedState.InvalidChecksum:
          break;
        case FrameReceivedState.ChecksumMismatch:
          break;
        case FrameReceivedState.MissingTerminator:
          break;
      }
      return frameState;
    }
    /// <summary>
    /// Both overrides are empty and do not call the base implementation.
    /// </summary>
    public override void Reset()
    {
    }
    public override void FullReset()
    {
    }
    protected override void OnDataReceived(DataType data)
    {
      base.OnDataReceived(data);
      // Only the base call stays outside the try, so its exceptions, and any other exception type
      // from the GNSS factory, still reach the caller.
      try
      {
        if (GNSSFactory != null) GNSSFactory.OnDataReceived(data);
      }
      catch (NotSupportedException nsEx)
      {
        Log.Instance<GNSSInputConverter<FrameType, DataType>>(this).Error(nsEx.Message, nsEx);
      }
      catch (ArgumentException argEx)
      {
        Log.Instance<GNSSInputConverter<FrameType, DataType>>(this).Error(argEx.Message, argEx);
      }
      catch (InvalidOperationException ioEx)
      {
        Log.Instance<GNSSInputConverter<FrameType, DataType>>(this).Error(ioEx.Message, ioEx);
      }
      catch (IndexOutOfRangeException ioorEx)
      {
        Log.Instance<GNSSInputConverter<FrameType, DataType>>(this).Error(ioorEx.Message, ioorEx);
      }
    }
  }
}
