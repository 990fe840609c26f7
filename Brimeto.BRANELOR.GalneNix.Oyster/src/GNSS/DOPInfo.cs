namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;

  /// <summary>
  /// Class supporting DOP information.
  /// </summary>
  public sealed class DOPInfo
  {
    /// <summary>
    /// Position dilution of precision
    /// </summary>
    public double PDOP
    {
      get;
      set;
    }

    /// <summary>
    /// Horizontal dilution of precision
    /// </summary>
    public double HDOP
    {
      get;
      set;
    }

    /// <summary>
    /// Vertrical dilution of precision
    /// </summary>
    public double VDOP
    {
      get;
      set;
    }

    /// <summary>
    /// Time dilution of precision.
    /// </summary>
    public double TDOP
    {
      get;
      set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public DOPInfo()
    {
      // NaN marks each value as not yet reported, unlike 0, which would read as a real
      // measurement.
      this.PDOP = Double.NaN;
      this.HDOP = Double.NaN;
      this.VDOP = Double.NaN;
      this.TDOP = Double.NaN;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    /// <param name="other"> DOPInfo that we want to copy.</param>
    public DOPInfo(DOPInfo other)
    {
      if (other == null)
      {
        throw new ArgumentNullException("other");
      }

      this.PDOP = other.PDOP;
      this.HDOP = other.HDOP;
      this.VDOP = other.VDOP;
      this.TDOP = other.TDOP;
    }
  }
}
