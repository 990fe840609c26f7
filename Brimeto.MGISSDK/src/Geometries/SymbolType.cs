namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// Type of a symbol.
    /// </summary>
    public enum SymbolType
    {
        /// <summary>
        /// An image symbol.
        /// </summary>
        Image = 0,

        /// <summary>
        /// A font symbol.
        /// </summary>
        Font = 1,

        /// <summary>
        /// A marker symbol.
        /// </summary>
        Marker = 2,

        /// <summary>
        /// A line symbol.
        /// </summary>
        Line = 3,

        /// <summary>
        /// A polygon symbol.
        /// </summary>
        Polygon = 4,

        /// <summary>
        /// A symbol made of several symbols.
        /// </summary>
        Multi = 5,
    }
}
