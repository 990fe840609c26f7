namespace Brimeto.MGISSDK.Data.Common
{
    /// <summary>
    /// Kind of a construction.
    /// </summary>
    public enum ConstructionType
    {
        Compound,
        AveragePoint,
        Track,
        BearingDistance,
        Path,
        ReverseOrder,
        ManualPoint,
        ManualTrack
    }
}
