namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;
  using System.Collections.ObjectModel;


  /// <summary>
  /// This class describes a receiver's hardware and firmware capabilities. This class is 
  /// represented by the Reference Information Part of rtcm v2.x Msg 2 and 
  /// part of packet-subtype 45 of RTCM DF009a and A. 
  /// </summary>
  public sealed class ReceiverCapabilities : IReceiverCapabilities
  {
    #region Constructors

    /// <summary>
    /// Default constructor
    /// </summary>
    public ReceiverCapabilities()
    {

    }
    
    /// <summary>
    /// Deep copy opertaion
    /// </summary>
    /// <returns>Clone object</returns>
    public object Clone()
    {
      // The ports collection and ConnectedPort are shared with the clone, not duplicated; only the
      // value-type fields are truly independent.
      return new ReceiverCapabilities(this);
    }

    private ReceiverCapabilities(ReceiverCapabilities other)
    {

      // Reachable only through Clone on an existing instance, so this check is defensive.
      if (other == null)
      {
        throw new ArgumentNullException("ReceiverCapabilities parameter is null");
      }     

      this.PowerLevelCapable = other.PowerLevelCapable;
      this.HasSmartBattery = other.HasSmartBattery;
      this.HasInternalAntenna = other.HasInternalAntenna;
      this.HasExternalAntenna = other.HasExternalAntenna;
      this.BluetoothCapable = other.BluetoothCapable;
      this.ResetCapable = other.ResetCapable;
      this.ResetRequiresReconnect = other.ResetRequiresReconnect;
      this.ResetWaitIntervalSecs = other.ResetWaitIntervalSecs;
      this.ConfigurationCapable = other.ConfigurationCapable;
      this.ConnectedPort = other.ConnectedPort;
      // The same ReadOnlyCollection instance is shared with the original; it may be null if no
      // ports were loaded.
      this.ReceiverPorts = other.ReceiverPorts;
      this.AccuracyLevel = other.AccuracyLevel;
      this.SupportedGNSS = other.SupportedGNSS;
      this.SupportedFrequencyBands = other.SupportedFrequencyBands;
      this.RTXCapable = other.RTXCapable;
      this.SupportedLBand = other.SupportedLBand;
    }
    #endregion

    #region Public Properties 

    /// <summary>
    /// This method returns the boolean indicating whether the device has the 
    /// capability to provide power level.
    /// </summary>
    /// <value>
    /// If true, the power level can be queried from the device
    /// </value>
    public bool PowerLevelCapable
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device has 
    /// smart battery.
    /// </summary>
    /// <value>
    /// If true, the power level can be queried from the device.
    /// </value>
    public bool HasSmartBattery
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device has 
    /// an internal antenna.
    /// </summary>
    public bool HasInternalAntenna
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device has 
    /// an external antenna.
    /// </summary>
    public bool HasExternalAntenna
    {
      get;
      set;
    }



    /// <summary>
    /// This method returns the boolean indicating whether the device has 
    /// bluetooth capability.
    /// </summary>
    /// <value>
    /// If true, the device can identify with a Bluetooth Address
    /// </value>
    public bool BluetoothCapable
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device is 
    /// resetable.  
    /// </summary>
    /// <value>
    /// If true, the device can be reset (power and communication will be temporarily interrupted)
    /// </value>
    public bool ResetCapable
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device is 
    /// is expected to disconnect or provide an error on a requested reset
    /// </summary>
    /// <value>
    /// If true, the device is expected to disconnect or provide an error on a requested reset.
    /// The host software should attempt to connect and query once the reset wait interval has elapsed.
    /// </value>
    public bool ResetRequiresReconnect
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the number of seconds the host software should wait
    /// after receiving an error or disconnect from the device before attempting
    /// to query or reconnect
    /// </summary>
    /// <value>
    /// The number of seconds the host software should wait
    /// after receiving an error or disconnect from the device before attempting
    /// to query or reconnect.  0 seconds implies that the device will not identify
    /// the reconfiguration/reset sequence with the host software
    /// </value>
    public uint ResetWaitIntervalSecs
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the boolean indicating whether the device is 
    /// a configurable receiver. It will hold the value false if this is an rover only
    /// receiver/antenna. 
    /// </summary>
    /// <value>
    /// If true, the device can be used as a base.
    /// </value>
    public bool ConfigurationCapable
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the type of receiver interface.
    /// </summary>
    public ReceiverPort ConnectedPort
    {
      get;
      set;
    }

    /// <summary>
    /// The collections of ports that onboard on the receiver
    /// 
    /// Could be NULL as we haven't loaded the ports (only been loaded when a receiver connection is established)
    /// 
    /// If a receiver connection does not exist, we cannot load the proper ports because we won't know which
    /// receiver it is that we are asking about.
    /// </summary>
    public ReadOnlyCollection<ReceiverPort> ReceiverPorts
    {
      get;
      set;
    }

    /// <summary>
    /// This method returns the AccuracyLevel.  Accuracy level indicates the number of 
    /// decimal places that the receiver provides for base and rover antenna information.
    /// Below level 1, the precision is truncated to centimeters, so having decimals in the 
    /// message can provides false sense of accuracy.  After level 3, resolution is reduced to 
    /// floating point precision.
    /// </summary>
    /// <remarks>Level 1 antenna height output only available on FW &lt; 2x.55 for 4000ssi and d-serial.</remarks>
    public ReceiverCapabilitiesConstants.AccuracyLevel AccuracyLevel
    {
      get;
      set;
    }

    /// <summary>
    /// Bitwise or of supported GNSS constellations (capability bits 0, 5)
    /// </summary>
    public uint SupportedGNSS
    {
      get;
      set;
    }

    /// <summary>
    /// Bitwise or of supported frequency bands (capability bits 6,7)
    /// </summary>
    public uint SupportedFrequencyBands
    {
      get;
      set;
    }

    /// <summary>
    /// Returns a boolean indicating whether the device is RTX capable regardless of 
    /// engine state.
    /// </summary>
    public bool RTXCapable
    {
      get;
      set;
    }

    /// <summary>
    /// Bitwise or of supported L-Band capabilities in bits 4 and 12
    /// </summary>
    public uint SupportedLBand
    {
      get;
      set;
    }

    /// <summary>
    /// Getter for the boolean which describes receiver L-Band capability
    /// Received data only
    /// </summary>
    public bool LBandCapable
    {
      get
      {
        // True if any L-Band bit is set, including bits not checked by the two getters below.
        return this.SupportedLBand != 0;
      }
    }

    /// <summary>
    /// Getter for the boolean which describes receiver OmniSTAR L-Band capability
    /// Received data only
    /// </summary>
    public bool OmniSTARLBandCapable
    {
      get              
      {
        // Bit 0 (mask 1) of SupportedLBand marks OmniSTAR L-Band support.
        return (this.SupportedLBand & 1u) == 1u;
      }
    }

    /// <summary>
    /// Getter for the boolean which describes receiver RTX L-Band capability
    /// Received data only
    /// </summary>
    public bool RTXLBandCapable
    {
      get
      {
        // Bit 1 (mask 2) of SupportedLBand marks RTX L-Band support.
        return (this.SupportedLBand & 2u) == 2u;
      }
    }             
   
    #endregion
  }
}
