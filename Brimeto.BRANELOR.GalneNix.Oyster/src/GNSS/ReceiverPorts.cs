namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;
    
  /// <summary>
  /// Represents a serial receiver port description
  /// </summary>
  public class SerialReceiverPort : ReceiverPort
  {
    /// <summary>
    /// Internal constructors mean only this assembly can create port descriptions; the subclasses
    /// differ only by type.
    /// </summary>
    internal SerialReceiverPort(int portIndex, byte protocolSpecificType) : base(portIndex, protocolSpecificType)
    {
    }
  }

  /// <summary>
  /// Represents a USB receiver port description
  /// </summary>
  public class USBReceiverPort : ReceiverPort
  {
    internal USBReceiverPort(int portIndex, byte protocolSpecificType) : base(portIndex, protocolSpecificType)
    {
    }
  }
  
  /// <summary>
  /// Represents a network receiver port description
  /// </summary>
  public class NetworkSocketReceiverPort : ReceiverPort
  {
    internal NetworkSocketReceiverPort(int portIndex, byte protocolSpecificType) : base(portIndex, protocolSpecificType)
    {
    }
  }
  
  /// <summary>
  /// Represents a iAP2 receiver port description
  /// </summary>
  public class iAP2ReceiverPort : ReceiverPort
  {
    internal iAP2ReceiverPort(int portIndex, byte protocolSpecificType) : base(portIndex, protocolSpecificType)
    {
    }
  }
  
  /// <summary>
  /// Represents a bluetooth receiver port description
  /// </summary>
  public class BluetoothReceiverPort : ReceiverPort
  {
    internal BluetoothReceiverPort(int portIndex, byte protocolSpecificType) : base(portIndex, protocolSpecificType)
    {
    }
  }  
}
