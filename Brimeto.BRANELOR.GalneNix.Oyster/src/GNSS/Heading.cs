namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// Class supporting Heading Details
  /// </summary>
  public sealed class Heading
  {
    /// <summary>
    /// The true heading as reported by the vector (yaw axis) moving relative to North
    /// measured in decimal degrees
    /// </summary>
    public double Locked
    {
      get;
      private set;
    }

    /// <summary>
    /// The heading as reported by the vector regardless of yaw axis
    /// measured in decimal degrees
    /// Synonymous with Lock status
    /// </summary>
    public double Unlocked
    {
      get;
      private set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="trueHeading">True heading.</param>
    /// <param name="unlockedHeading">Unlocked heading.</param>
    public Heading(double trueHeading, double unlockedHeading)
    {
      // trueHeading is stored as Locked; the names differ between the parameter and the property.
      this.Locked = trueHeading;
      this.Unlocked = unlockedHeading;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Heading(Heading other)
    {
      // A null argument throws NullReferenceException here.
      this.Locked = other.Locked;
      this.Unlocked = other.Unlocked;
    }
  }
}
