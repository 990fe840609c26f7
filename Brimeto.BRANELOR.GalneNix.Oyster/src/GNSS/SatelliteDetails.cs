namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Class describing ISV's Details
  /// </summary>
  public class SatelliteDetails
  {
    #region Public Properties

    /// <summary>
    /// Getter only for the ID of satellite.
    /// </summary>
    public SVID ID
    {
      get;
      private set;
    }

    /// <summary>
    /// Getter only for the bands.
    /// </summary>
    public Dictionary<SVBandType, SVBandDetails> Bands
    {
      get;
      private set;
    }

    public Double Elevation
    {
      get;
      set;
    }

    public Double Azimuth
    {
      get;
      set;
    }

    public Double URA
    {
      get;
      set;
    }

    public UInt16 IODE
    {
      get;
      set;
    }

    /// <summary>
    /// This Returns if Ephemeris is available
    /// </summary>
    public Boolean EphemerisAvailable
    {
      get;
      set;
    }
    /// <summary>
    /// This Returns if the satellite is detected at the receiver
    /// It is used to determine if this satellite should be shown in the device details display
    /// since Enabled status indicates that it is not being tracked by the receiver
    /// </summary>
    public Boolean IsTracked
    {
      get;
      set;
    }
    /// <summary>
    /// This Returns if satellite is disabled
    /// </summary>
    public Boolean IsDisabled
    {
      get;
      set;
    }

    /// <summary>
    /// Almanac provides if the satellite is healthy
    /// </summary>
    public Boolean IsUnhealthy
    {
      get;
      set;
    }

    /// <summary>
    /// This returns if Satellite is being used.
    /// </summary>
    public Boolean IsUsed
    {
      get;
      set;
    }

    /// <summary>
    /// This Returns if the SV is supported
    /// </summary>	
    public Boolean IsValid
    {
      get
      {
        // A null ID counts as invalid rather than throwing.
        return null != ID &&  ID.IsValid;
      }
    }
    #endregion

    #region Constructors

    public SatelliteDetails(SVID svID)
    {
      // A null or unsupported ID is rejected, so instances built here always have a valid ID; the
      // constructor throws ArgumentNullException even when the ID is non-null but invalid.
      if (null == svID || !svID.IsValid)
      {
        throw new ArgumentNullException("The parameter 'svID' is not valid");
      }

      this.ID = svID;
    }

    // Add copy constructor
    public SatelliteDetails(SatelliteDetails other)
    {
      if (other == null || other.Bands == null)
      {
        throw new ArgumentNullException("The parameter 'other' is null");
      }
      // Shallow copy: the dictionary is new, but the SVBandDetails values are shared with the
      // original. ID and all status fields are copied as well.
      Bands = new Dictionary<SVBandType, SVBandDetails>(other.Bands);
      ID = other.ID;
      Elevation = other.Elevation;
      Azimuth = other.Azimuth;
      URA = other.URA;
      IODE = other.IODE;
      EphemerisAvailable = other.EphemerisAvailable;
      IsTracked = other.IsTracked;
      IsDisabled = other.IsDisabled;
      IsUnhealthy = other.IsUnhealthy;
      IsUsed = other.IsUsed;
    }
    #endregion
    #region Public Methods

    /// <summary>
    /// Sets the band.
    /// </summary>
    /// <param name="bandType">Band type.</param>
    /// <param name="details">SVBandDetails.</param>
    public void SetBand(SVBandType bandType, SVBandDetails details)
    {
      if (this.Bands == null)
      {
        // Bands starts out null for a new instance and is created on the first SetBand.
        this.Bands = new Dictionary<SVBandType, SVBandDetails>();
      }
      // A band that is already present is replaced.
      this.Bands[bandType] = details;
      // A tracking band sets IsTracked, but a non-tracking band never clears it. A null details
      // argument throws here, after it has already been stored.
      if (details.IsTracking)
      {
        IsTracked = true;
      }
    }

    /// <summary>
    /// Sets the bands.
    /// </summary>
    /// <param name="bands">
    /// SVBandDetails.
    /// </param>
    public void SetBands(Dictionary<SVBandType, SVBandDetails> bands)
    {
      if (bands == null)
      {
        throw new ArgumentNullException("The parameter 'other' is null");
      }

      // Stores the caller's dictionary by reference, so later changes by the caller show up here.
      // IsTracked is not recomputed.
      this.Bands = bands;
    }
    #endregion
  }
}
