namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;

  /// <summary>
  /// Class supporting SV band details.
  /// </summary>
  public class SVBandDetails
  {
    #region Public Properties

    /// <summary>
    /// Gets or sets the SNR (Signal to Noise Ratio).
    /// </summary>
    public double SNR
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or Sets whether this SV was Tracked by the rover
    /// </summary>
    public Boolean IsTracking
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or Sets whether this SV was Tracked by the base
    /// </summary>
    public Boolean IsTrackingAtBase
    {
      get;
      set;
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Emtpy constructor.
    /// </summary>
    public SVBandDetails()
    {
      // A band defaults to SNR 0 and tracked by neither rover nor base.
      this.SNR = 0;
      this.IsTracking = false;
      this.IsTrackingAtBase = false;
    }

    public SVBandDetails(double snr, bool isTracking, bool isTrackingAtBase)
    {
      this.SNR = snr;
      this.IsTracking = isTracking;
      this.IsTrackingAtBase = isTrackingAtBase;
    }

    // Add copy constructor
    public SVBandDetails(SVBandDetails other)
    {
      // A null argument throws NullReferenceException.
      this.SNR = other.SNR;
      this.IsTracking = other.IsTracking;
      this.IsTrackingAtBase = other.IsTrackingAtBase;
    }
    #endregion
  }
}
