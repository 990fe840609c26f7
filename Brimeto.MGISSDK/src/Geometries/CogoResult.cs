namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Result of a coordinate geometry calculation.
    /// </summary>
    internal enum CogoResult
    {
        /// <summary>
        /// The numeric values are fixed explicitly and must match what the producing code returns.
        /// Do not renumber them.
        /// </summary>
        Success = 0,
        ExceededMaxIterations = 1,
        LatitudeOutOfRange = 2,
        NotANumber = 3,
    }
}
