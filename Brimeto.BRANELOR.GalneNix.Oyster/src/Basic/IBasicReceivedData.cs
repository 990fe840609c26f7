namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// Data decoded from a received frame.
    /// </summary>
    public interface IBasicReceivedData : IBasicData
    {
    }

    /// <summary>
    /// Data decoded from a received frame of the given frame type. A marker only: a type may be
    /// decoded from more than one frame type.
    /// </summary>
    public interface IBasicReceivedData<FrameType> : IBasicReceivedData
    {
    }
}
