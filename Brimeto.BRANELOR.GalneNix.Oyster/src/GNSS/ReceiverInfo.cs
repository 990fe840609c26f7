namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;
  using System.Linq;

  /// <summary>
  /// This class provides the identification of a specific receiver or rover antenna
  /// </summary>
  public sealed class ReceiverInfo : DeviceInfo, IReceiverInfo
  {
    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ReceiverInfo()
    {
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="deviceInfo">Device information to copy from.</param>
    public ReceiverInfo(DeviceInfo deviceInfo):base(deviceInfo)
    {
    }

    /// <summary>
    /// Deep copy opertaion.
    /// </summary>
    /// <returns>Clone object.</returns>
    public override object Clone()
    {
      // Copies through the private constructor, which passes this instance to the DeviceInfo copy
      // constructor.
      return new ReceiverInfo(this);
    }

    private ReceiverInfo(ReceiverInfo other):base(other)
    {
      // Runs after base(other) has already been given the argument.
      if (other == null)
      {
        throw new ArgumentNullException("ReceiverInfo parameter is null");
      }     
    }    
    #endregion
  }
}
