using System;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC
{
  /// <summary>
  /// Mutable holder for the ITRF frame, epoch, plate and apply settings. Equality compares all four
  /// values.
  /// </summary>
  public class RTCSettingsITRFEpoch : IRTCSettingsITRFEpoch, IEquatable<IRTCSettingsITRFEpoch>
  {
    /// <summary>
    /// ITRF frame flag.
    /// </summary>
    public FrameFlagType FrameFlag { get; set; }
		
    /// <summary>
    /// ITRF custom epoch. Special values are valid.
    /// </summary>
    public Int16 Epoch { get; set; }
		
    /// <summary>
    /// ITRF custom tectonic plate.
    /// </summary>
    public TectonicPlateType TectonicPlate { get; set; }
		
    /// <summary>
    /// Which correction to apply ITRF?
    /// </summary>
    public ApplyFlagType ApplyFlag { get; set; }
		
    /// <summary>
    /// Initializes a new instance of the <see cref="RTCSettingsITRFEpoch"/> class.
    /// </summary>
    public RTCSettingsITRFEpoch()
    {
      // The defaults are a fixed-epoch frame, epoch 0, automatic plate and every correction
      // applied.
      FrameFlag = FrameFlagType.ITRFFixedEpoch;
      Epoch = 0;
      TectonicPlate = TectonicPlateType.Auto;
      ApplyFlag = ApplyFlagType.All;
    }
		
    /// <summary>
    /// Initializes a new instance of the <see cref="RTCSettingsITRFEpoch"/> class.
    /// </summary>
    /// <param name="frameFlag">ITRF frame flag.</param>
    /// <param name="epoch">ITRF custom epoch.</param>
    /// <param name="tectonicPlate">ITRF custom tectonic plate.</param>
    /// <param name="applyFlag">Which correction to apply ITRF?</param>
    public RTCSettingsITRFEpoch(FrameFlagType frameFlag, Int16 epoch, TectonicPlateType tectonicPlate, ApplyFlagType applyFlag)
    {
      FrameFlag = frameFlag;
      Epoch = epoch;
      TectonicPlate = tectonicPlate;
      ApplyFlag = applyFlag;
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
                           "[FrameFlag: {0}, Epoch: {1}, TectonicPlate: {2}, ApplyFlags: {3}]",
                           FrameFlag,
                           Epoch,
                           TectonicPlate,
                           ApplyFlag);
    }
		
    /// <summary>
    /// Create a deep-clone of this object.
    /// </summary>
    /// <returns>
    /// The cloned object.
    /// </returns>
    public IRTCSettingsITRFEpoch Clone()
    {
      // Any property added to the class must be passed here and compared in Equals, or a clone
      // stops matching its source.
      return new RTCSettingsITRFEpoch(this.FrameFlag,
                                      this.Epoch,
                                      this.TectonicPlate,
                                      this.ApplyFlag);
    }
		
    #region Interface IEquatable<RTCSettingsITRFEpoch>
		
    ///<summary>
    /// Checks for equality among RTCSettingsITRFEpoch classes
    ///</summary>
    ///
    ///<returns>
    /// True if the RTCSettingsITRFEpoch classes are equal
    ///</returns>
    ///
    ///<param name="lhs">The object to determine equality</param>
    ///<param name="rhs">The object to determine equality</param>
    public static bool operator == (RTCSettingsITRFEpoch lhs, IRTCSettingsITRFEpoch rhs)
    {
      // Object.Equals treats two nulls as equal and one null as unequal. Otherwise it calls the
      // object overload, so rhs must be an RTCSettingsITRFEpoch to count as equal.
      return Object.Equals(lhs, rhs);
    }
		
    ///<summary>
    /// Checks for inequality among RTCSettingsITRFEpoch classes
    ///</summary>
    ///
    ///<returns>
    /// True if the RTCSettingsITRFEpoch classes are not equal
    ///</returns>
    ///
    ///<param name="lhs">The object to determine inequality</param>
    ///<param name="rhs">The object to determine inequality</param>
    public static bool operator != (RTCSettingsITRFEpoch lhs, IRTCSettingsITRFEpoch rhs)
    {
      return !(lhs == rhs);
    }
		
    ///<summary>
    ///  Get a hash code for this type
    ///</summary>
    ///
    ///<returns>
    /// The hash code for this type
    ///</returns>
    public override int GetHashCode()
    {
      // Every instance hashes to 0. This stays consistent with Equals however the mutable
      // properties change.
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
    /// <param name="obj">Another object with which to compare this instance.</param>
    public override bool Equals(object obj)
    {
      // An object that is not an RTCSettingsITRFEpoch becomes null here and compares unequal, even
      // if it implements IRTCSettingsITRFEpoch.
      return Equals(obj as RTCSettingsITRFEpoch);
    }
    
    public bool Equals(IRTCSettingsITRFEpoch other)
    {
      // If parameter is null, return false.
      if (Object.ReferenceEquals(other, null))
        return false;

      // Optimization for a common success case.
      if (Object.ReferenceEquals(this, other))
        return true;

      // The comparison goes through the interface, so another implementation holding the same four
      // values counts as equal here.
      return this.FrameFlag == other.FrameFlag &&
        this.Epoch == other.Epoch &&
        this.TectonicPlate == other.TectonicPlate &&
        this.ApplyFlag == other.ApplyFlag;
    }
		
    #endregion Interface IEquatable<RTCSettingsITRFEpoch>
  }
}
