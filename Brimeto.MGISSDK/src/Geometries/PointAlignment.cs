namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Alignment of a symbol relative to its point.
    /// </summary>
    public enum PointAlignment
    {
        /// <summary>
        /// Centered on the point.
        /// </summary>
        Center = 0,

        /// <summary>
        /// Centered horizontally, with the bottom at the point.
        /// </summary>
        CenterBottom = 1,
    }
}
