using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
  /// <summary>
  /// Mutable holder for the correction source, backup, age limit and antenna. Equality requires the
  /// same four values and exactly the same runtime type.
  /// </summary>
  public class RTCSettings : IRTCSettings, IEquatable<IRTCSettings>
  {
    /// <summary>
    /// The primary source of RTC.
    /// </summary>
    public RTCSourceType Source { get; set; }
		
    /// <summary>
    /// The secondary source of RTC.
    /// </summary>
    public RTCBackupSourceType BackupSource { get; set; }
		
    /// <summary>
    /// The max latency of RTC.
    /// </summary>
    public RTCAgeLimit RTCAgeLimit { get; set; }
		
    /// <summary>
    /// The antenna type.
    /// </summary>
    public Int16 AntennaType { get; set; }
		
    /// <summary>
    /// Initializes a new instance of the <see cref="RTCSettings"/> class.
    /// </summary>
    public RTCSettings()
    {
      // The defaults are no primary or backup source, a two-minute age limit and antenna type 0.
      this.Source = RTCSourceType.None;
      this.BackupSource = RTCBackupSourceType.None;
      this.RTCAgeLimit = GNSS.RTC.RTCAgeLimit.TwoMinutes;
      this.AntennaType = 0;
    }
		
    /// <summary>
    /// Convert to string representation.
    /// </summary>
    /// <returns>
    /// The string representation.
    /// </returns>
    public override String ToString()
    {
      return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                           "[Source: {0}, BackupSource: {1}, RTCAgeLimit: {2}, AntennaType: {3}]",
                           this.Source, 
                           this.BackupSource, 
                           this.RTCAgeLimit, 
                           this.AntennaType);
    }
		
    ///<summary>
    /// Create a deep-clone of this object.
    ///</summary>
    ///
    /// <returns>
    /// The cloned object.
    ///</returns>
    public IRTCSettings Clone()
    {
      // The copy is always a plain RTCSettings, even when called on a derived instance.
      return new RTCSettings(this);
    }
    
    #region Interface IEquatable<RTCSettings>
		
    ///<summary>
    /// Checks for equality among RTCSettings classes
    ///</summary>
    ///
    ///<returns>
    /// True if the RTCSettings classes are equal
    ///</returns>
    ///
    ///<param name="lhs">The RTCSettings to determine equality</param>
    ///<param name="rhs">Another RTCSettings to determine equality</param>
    public static bool operator == (RTCSettings lhs, IRTCSettings rhs)
    {
      // Two nulls are equal and one null is not. Otherwise the call goes to Equals(object), which
      // needs rhs to be an RTCSettings.
      return Object.Equals(lhs, rhs);
    }
		
    ///<summary>
    /// Checks for inequality among RTCSettings classes
    ///</summary>
    ///
    ///<returns>
    /// True if the RTCSettings classes are not equal
    ///</returns>
    ///
    ///<param name="lhs">The RTCSettings to determine inequality</param>
    ///<param name="rhs">Another RTCSettings to determine inequality</param>
    public static bool operator != (RTCSettings lhs, IRTCSettings rhs)
    {
      return !(lhs == rhs);
    }
		
    ///<summary>
    ///  Get a hash code for this RTCSettings
    ///</summary>
    ///
    ///<returns>
    /// The hash code for this RTCSettings
    ///</returns>
    public override int GetHashCode()
    {
      // Every instance hashes to 0. This keeps the hash consistent with Equals while the
      // properties stay settable.
      return 0;
    }
		
    ///<summary>
    ///  Compare this instance with another for equality
    ///</summary>
    ///
    /// <returns>
    /// True if the two are the same, false if they are not the same.
    ///</returns>
    ///
    /// <param name="obj">Another object with which to compare this object.</param>
    public override bool Equals(Object obj)
    {
      // An object that is not an RTCSettings becomes null here and compares unequal.
      return this.Equals(obj as RTCSettings);
    }
    
    public bool Equals(IRTCSettings other)
    {
      // If parameter is null, return false.
      if (Object.ReferenceEquals(other, null))
        return false;

      // Optimization for a common success case.
      if (Object.ReferenceEquals(this, other))
        return true;

      // The exact type must match, so a derived instance never equals a base one, and no other
      // IRTCSettings implementation equals this one.
      if (other.GetType() != this.GetType())
        return false;
      
      return this.Source == other.Source &&
        this.BackupSource == other.BackupSource &&
        this.RTCAgeLimit == other.RTCAgeLimit &&
        this.AntennaType == other.AntennaType;
    }
		
    #endregion Interface IEquatable<RTCSettings>
		
    #region Private Methods
    
    ///<summary>
    /// Create a new RTCSettings class.
    ///</summary>
    ///
    private RTCSettings(IRTCSettings other)
    {
      // Copies through the interface, so any IRTCSettings can be the source. Any new property must
      // be added here as well as in Equals.
      this.Source = other.Source;
      this.BackupSource = other.BackupSource;
      this.RTCAgeLimit = other.RTCAgeLimit;
      this.AntennaType = other.AntennaType;
    }
		
    #endregion Private Methods
  }
}
