using System.Drawing;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A symbol for line shapes.
    /// </summary>
    public class LineSymbol : Symbol
    {
        private System.Drawing.Color _lineColor;
        private int _lineWidth;
        private bool _applyDpiScaling;

        /// <summary>
        /// Creates a new <see cref="LineSymbol"/> with the specified parameters.
        /// </summary>
        /// <param name="lineColor">Color of the line.</param>
        /// <param name="lineWidth">Width of the line, in pixels.</param>
        public LineSymbol(System.Drawing.Color lineColor, int lineWidth)
        {
            LineColor = lineColor;
            LineWidth = lineWidth;
            // DPI scaling is on by default, so the width is taken as a size before scaling.
            ApplyDpiScaling = true;
        }

        /// <summary>
        /// Creates a new <see cref="LineSymbol"/> with the specified parameters.
        /// </summary>
        /// <param name="lineColor">Color of the line.</param>
        /// <param name="lineWidth">Width of the line, in pixels (before applying DpiScaling).</param>
        /// <param name="applyDpiScaling">Whether this symbol should be scaled by the current DisplayXDPI before drawing, allowing the linewidth to stay the same size on the display as the resolution changes.</param>
        public LineSymbol(System.Drawing.Color lineColor, int lineWidth, bool applyDpiScaling)
        {
            LineColor = lineColor;
            LineWidth = lineWidth;
            ApplyDpiScaling = applyDpiScaling;
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        public System.Drawing.Color LineColor
        {
            get { return _lineColor; }
            set { _lineColor = value; }
        }

        /// <summary>
        /// Gets or sets the width of the line, in pixels.
        /// </summary>
        public int LineWidth
        {
            get { return _lineWidth; }
            set { _lineWidth = value; }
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
            get { return SymbolType.Line; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a copy of this LineSymbol.
        /// </summary>
        /// <returns>A copy of this LineSymbol.</returns>
        public override Symbol Clone()
        {
            LineSymbol clone = new LineSymbol(LineColor, LineWidth, ApplyDpiScaling);
            return clone;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Used to build an empty symbol before ReadContentFromBinary fills it.
        /// </summary>
        internal LineSymbol()
        {

        }

        internal override void WriteContentToBinary(Brimeto.MGISSDK.Utilities.BlobWriter blobWriter)
        {
            // Order is colour, width, scaling flag; ReadContentFromBinary must read in that same
            // order.
            blobWriter.WriteInt32(LineColor.ToArgb());
            blobWriter.WriteInt32(LineWidth);
            blobWriter.WriteBool(ApplyDpiScaling);
        }

        internal override void ReadContentFromBinary(Brimeto.MGISSDK.Utilities.BlobReader blobReader)
        {
            LineColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            LineWidth = blobReader.ReadInt32();
            ApplyDpiScaling = blobReader.ReadBool();
        }
        #endregion
    }
}
