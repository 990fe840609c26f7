namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A symbol for Polygon shapes.
    /// </summary>
    ///<remarks>
    /// The Polygon symbol defines the appearance of polygon outline and fill color.
    /// </remarks>
    /// <example>
    /// The following code demonstrates the use of PolygonSymbol to set the line color and the fill color.
    /// <code>
    /// //Create a Polygon Symbol
    /// //Outlined in blue, 2 pixels wide and set the fill color as yellow
    /// PolygonSymbol polySym = new PolygonSymbol(Color.Blue, 2, true, Color.Yellow);
    /// 
    /// Polygon newPoly = new Polygon();
    /// newPoly.ExteriorRing.AddCoordinate(new Coordinate(31,24));
    /// newPoly.ExteriorRing.AddCoordinate(new Coordinate(61,24));
    /// newPoly.ExteriorRing.AddCoordinate(new Coordinate(51, 35));
    /// newPoly.ExteriorRing.AddCoordinate(new Coordinate(61, 49));
    /// newPoly.ExteriorRing.AddCoordinate(new Coordinate(51, 49));
    ///
    /// Feature newFeature = new Feature(newPoly, polySym);
    /// </code>
    /// </example>
    public class PolygonSymbol : Symbol
    {
        private System.Drawing.Color _outlineColor;
        private int _outlineWidth;
        private bool _fill;
        private System.Drawing.Color _fillColor;
        private bool _applyDpiScaling;
        /// <summary>
        /// Creates a new <see cref="PolygonSymbol"/> with the specified parameters. 
        /// </summary>
        /// <param name="outlineColor">Color of the symbol outline.</param>
        /// <param name="outlineWidth">Width of the symbol, in pixels.</param>
        /// <remarks>
        /// Fill is set to false (for faster drawing) and ApplyDpiScaling is set to true by default.
        /// </remarks>
        public PolygonSymbol(System.Drawing.Color outlineColor, int outlineWidth)
        {
            OutlineColor = outlineColor;
            OutlineWidth = outlineWidth;
            // FillColor is left at its default; it only matters once Fill is set to true.
            Fill = false;
            ApplyDpiScaling = true;
        }

        /// <summary>
        /// Creates a new <see cref="PolygonSymbol"/> with the specified parameters.
        /// </summary>
        /// <param name="outlineColor">Color of the symbol outline.</param>
        /// <param name="outlineWidth">Width of the symbol, in pixels (before applying DpiScaling).</param>
        /// <param name="fill">Whether the polygon should be filled.</param>
        /// <param name="fillColor">The fill color, used only if fill is set to True.</param>
        /// <remarks>
        /// ApplyDpiScaling is set to true by default.
        /// </remarks>
        public PolygonSymbol(System.Drawing.Color outlineColor, int outlineWidth, bool fill, System.Drawing.Color fillColor)
        {
            OutlineColor = outlineColor;
            OutlineWidth = outlineWidth;
            Fill = fill;
            FillColor = fillColor;
            ApplyDpiScaling = true;
        }

        /// <summary>
        /// Creates a new <see cref="PolygonSymbol"/> with the specified parameters.
        /// </summary>
        /// <param name="outlineColor">Color of the symbol outline.</param>
        /// <param name="outlineWidth">Width of the symbol in pixels (before applying DpiScaling).</param>
        /// <param name="fill">Whether the polygon should be filled.</param>
        /// <param name="fillColor">The fill color, used only if fill is set to True.</param>
        /// <param name="applyDpiScaling">Whether this symbol should be scaled by the current DisplayXDPI before drawing, allowing the outlinewidth to stay the same size on the display as the resolution changes.</param>
        public PolygonSymbol(System.Drawing.Color outlineColor, int outlineWidth, bool fill, System.Drawing.Color fillColor, bool applyDpiScaling)
        {
            OutlineColor = outlineColor;
            OutlineWidth = outlineWidth;
            Fill = fill;
            FillColor = fillColor;
            ApplyDpiScaling = applyDpiScaling;
        }

        /// <summary>
        /// Gets or sets the symbol outline color.
        /// </summary>
        public System.Drawing.Color OutlineColor
        {
            get { return _outlineColor; }
            set { _outlineColor = value; }
        }

        /// <summary>
        /// Gets or sets the outline width of the symbol in pixels.
        /// </summary>
        public int OutlineWidth
        {
            get { return _outlineWidth; }
            set { _outlineWidth = value; }
        }

        /// <summary>
        /// Gets or sets the fill state for this symbol.
        /// </summary>
        /// <remarks>
        ///If true, the polygon being drawn using this Symbol is filled in using FillColor.
        /// </remarks>
        public bool Fill
        {
            get { return _fill; }
            set { _fill = value; }
        }

        /// <summary>
        /// Gets or sets the fill color of this symbol.
        /// </summary>
        /// <remarks>
        /// This is used only when Fill is set to true.
        /// </remarks>
        public System.Drawing.Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }

        /// <summary>
        /// Gets or sets whether to scale this symbol to the current DisplayXDPI before drawing it.
        /// </summary>
        public bool ApplyDpiScaling
        {
            get { return _applyDpiScaling; }
            set { _applyDpiScaling = value; }
        }

        internal override SymbolType SymbolType
        {
            get { return SymbolType.Polygon; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a copy of this PolygonSymbol.
        /// </summary>
        /// <returns>Copy of this PolygonSymbol.</returns>
        public override Symbol Clone()
        {
            // The clone copies fields directly, including FillColor when Fill is false.
            PolygonSymbol clone = new PolygonSymbol(_outlineColor, _outlineWidth, _fill, _fillColor, _applyDpiScaling);
            return clone;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Used to build an empty symbol before ReadContentFromBinary fills it.
        /// </summary>
        internal PolygonSymbol()
        {

        }

        internal override void WriteContentToBinary(Brimeto.MGISSDK.Utilities.BlobWriter blobWriter)
        {
            // Order is outline colour, width, fill flag, fill colour, scaling flag;
            // ReadContentFromBinary must match it.
            blobWriter.WriteInt32(OutlineColor.ToArgb());
            blobWriter.WriteInt32(OutlineWidth);
            blobWriter.WriteBool(Fill);
            // FillColor is saved even when Fill is false, so the stream layout is the same for
            // filled and unfilled polygons.
            blobWriter.WriteInt32(FillColor.ToArgb());
            blobWriter.WriteBool(ApplyDpiScaling);
        }

        internal override void ReadContentFromBinary(Brimeto.MGISSDK.Utilities.BlobReader blobReader)
        {
            OutlineColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            OutlineWidth = blobReader.ReadInt32();
            Fill = blobReader.ReadBool();
            FillColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            ApplyDpiScaling = blobReader.ReadBool();
        }

        #endregion
    }
}
