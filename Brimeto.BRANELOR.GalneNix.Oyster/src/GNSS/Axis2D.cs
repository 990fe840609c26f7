namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// Mutable, unlike Axis3D, because CEARules writes raised floors into a copy.
  /// </summary>
  public sealed class Axis2D
  {
    public double Horizontal
    {
      get;
      set;
    }

    public double Vertical
    {
      get;
      set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="horizontal">The horizontal value.</param>
    /// <param name="vertical">The vertical value.</param>
    public Axis2D(double horizontal, double vertical)
    {
      this.Horizontal = horizontal;
      this.Vertical = vertical;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Axis2D(Axis2D other)
    {
      this.Horizontal = other.Horizontal;
      this.Vertical = other.Vertical;
    }
  }
}
