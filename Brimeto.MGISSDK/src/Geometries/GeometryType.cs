namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Type of a geometry.
    /// </summary>
    public enum GeometryType
    {
        /// <summary>
        /// Unknown geometry.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// A point.
        /// </summary>
        Point = 1,

        /// <summary>
        /// A line.
        /// </summary>
        Line = 2,

        /// <summary>
        /// A polygon.
        /// </summary>
        Polygon = 3,

        /// <summary>
        /// Several points.
        /// </summary>
        MultiPoint = 4,

        /// <summary>
        /// No geometry.
        /// </summary>
        Null = 99,
    }
}
