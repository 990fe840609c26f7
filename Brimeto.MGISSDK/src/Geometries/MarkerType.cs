namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Shape of a marker symbol.
    /// </summary>
    public enum MarkerType
    {
        /// <summary>
        /// A circle.
        /// </summary>
        Circle = 0,

        /// <summary>
        /// A cross.
        /// </summary>
        Cross = 1,

        /// <summary>
        /// A plus sign.
        /// </summary>
        Plus = 2,
    }
}
