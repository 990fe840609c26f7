namespace Brimeto.MGISSDK.Positions
{
    /// <summary>
    /// Type of an accuracy value.
    /// </summary>
    public enum AccuracyType
    {
        /// <summary>
        /// The explicit values may be stored or exchanged as numbers. Keep them fixed when adding
        /// members.
        /// </summary>
        HorizontalCEA = 0,
        VerticalCEA = 1,
        HorizontalPPA = 2,
        VerticalPPA = 3,
        HorizontalBest = 4,
    }
}
