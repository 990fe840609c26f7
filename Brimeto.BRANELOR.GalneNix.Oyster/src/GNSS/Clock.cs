namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// Immutable after construction; the copy constructor is the only way to duplicate it.
  /// </summary>
  public sealed class Clock
  {
    public int Bias
    {
      get;
      private set;
    }

    public int Drift
    {
      get;
      private set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="bias">Bias of clock.</param>
    /// <param name="drift">Drift of clock.</param>
    public Clock(int bias, int drift)
    {
      this.Bias = bias;
      this.Drift = drift;
    }

    /// <summary>
    /// Clone via copy constructor.
    /// </summary>
    public Clock(Clock other)
    {
      this.Bias = other.Bias;
      this.Drift = other.Drift;
    }
  }
}
