namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
/// <summary>
/// Class supporting ECEF position with altitude measured either as 
/// Height Above Ellipsoid (HAE) or Mean Sea Level (MSL)
/// </summary>
  public sealed class Position3D
  {
    public double Latitude
    {
      get;
      private set;
    }
    public double Longitude
    {
      get;
      private set;
    }
    public double Altitude
    {
      get;
      private set;
    }

    /// <summary>
    /// When true, Altitude is height above the ellipsoid; when false, it is mean sea level, so
    /// consumers must check this before comparing altitudes.
    /// </summary>
    public bool AltitudeIsHAE
    {
      get;
      private set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="latitude">Latitude value.</param>
    /// <param name="longitude">Longitude value.</param>
    /// <param name="altitude">Altitude value.</param>
    /// <param name="altitudeIsHAE">Boolean indicating whether the altitude is HAE (Height Above Ellipsoid) or MSL (Mean Sea Level)</param>
    public Position3D(double latitude, double longitude, double altitude, bool altitudeIsHAE)
    {
      this.Latitude = latitude;
      this.Longitude = longitude;
      this.Altitude = altitude;
      // Latitude and longitude carry no unit or range checks here.
      this.AltitudeIsHAE = altitudeIsHAE;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Position3D(Position3D other)
    {
      this.Latitude = other.Latitude;
      this.Longitude = other.Longitude;
      this.Altitude = other.Altitude;
      this.AltitudeIsHAE = other.AltitudeIsHAE;
    }
  }
}
