namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// Values are fixed at construction; a copy has to be made to get different values.
  /// </summary>
  public sealed class Axis3D
  {
    public double North
    {
      get;
      private set;
    }

    public double East
    {
      get;
      private set;
    }

    public double Up
    {
      get;
      private set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="north">The north value.</param>
    /// <param name="east">The east value.</param>
    /// <param name="up">Up.</param>
    public Axis3D(double north, double east, double up)
    {
      this.North = north;
      this.East = east;
      this.Up = up;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Axis3D(Axis3D other)
    {
      this.North = other.North;
      this.East = other.East;
      this.Up = other.Up;
    }
  }
}
