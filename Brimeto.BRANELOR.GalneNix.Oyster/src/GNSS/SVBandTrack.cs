namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// A mutable pair of band and tracking type; the copy constructor duplicates both values.
  /// </summary>
  public class SVBandTrack
  {
    /// <summary>
    /// Gets or sets the band.
    /// </summary>
    public SVBandType Band
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the track.
    /// </summary>
    public SVTrackType Track
    {
      get;
      set;
    }

    public SVBandTrack(SVBandType band, SVTrackType track)
    {
      this.Band = band;
      this.Track = track;
    }

    public SVBandTrack(SVBandTrack bandTrack)
    {
      this.Band = bandTrack.Band;
      this.Track = bandTrack.Track;
    }
  }
}
