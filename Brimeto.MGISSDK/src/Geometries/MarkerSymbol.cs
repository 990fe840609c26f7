using System.Drawing;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A point symbol which consists of simple geometric shapes, such as a circle.
    /// </summary>
    public class MarkerSymbol : PointSymbol
    {
        #region Fields
        private MarkerType _markerType;
        private int _size;
        private System.Drawing.Color _color;
        private bool _drawOutline;
        private System.Drawing.Color _outlineColor;
        private bool _highContrast;
        private bool _applyDpiScaling;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerSymbol"/> class.
        /// </summary>
        /// <param name="type">The type of the marker.</param>
        /// <param name="size">The size of the marker in pixels before applying DpiScaling (up to 60 pixels).</param>
        /// <param name="color">The color.</param>
        public MarkerSymbol(MarkerType type, int size, System.Drawing.Color color)
        {
            MarkerType = type;
            Size = size;
            Color = color;
            DrawOutline = false;
            HighContrast = false;
            // Outline colour is left at its default here; it is unused while DrawOutline is false.
            ApplyDpiScaling = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerSymbol"/> class.
        /// </summary>
        /// <param name="type">The type of the marker.</param>
        /// <param name="size">The size of the marker in pixels before applying DpiScaling (up to 60 pixels).</param>
        /// <param name="color">The color.</param>
        /// <param name="drawOutline">Whether an outline should be drawn or not.</param>
        /// <param name="outlineColor">The color of the outline.</param>
        public MarkerSymbol(MarkerType type, int size, System.Drawing.Color color, bool drawOutline, System.Drawing.Color outlineColor)
        {
            MarkerType = type;
            Size = size;
            Color = color;
            DrawOutline = drawOutline;
            OutlineColor = outlineColor;
            HighContrast = false;
            ApplyDpiScaling = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MarkerSymbol"/> class.
        /// </summary>
        /// <param name="type">The type of the marker.</param>
        /// <param name="size">The size of the marker in pixels before applying DpiScaling (up to 60 pixels).</param>
        /// <param name="color">The color.</param>
        /// <param name="drawOutline">Whether an outline should be drawn or not.</param>
        /// <param name="outlineColor">The color of the outline.</param>
        /// <param name="highContrast">Whether to draw this MarkerSymbol in an empty square.</param>
        /// <param name="applyDpiScaling">Whether this MarkerSymbol should be scaled to the current DisplayXDPI before being drawn.</param>
        public MarkerSymbol(MarkerType type, int size, System.Drawing.Color color, bool drawOutline, System.Drawing.Color outlineColor, bool highContrast, bool applyDpiScaling)
        {
            MarkerType = type;
            Size = size;
            Color = color;
            DrawOutline = drawOutline;
            OutlineColor = outlineColor;
            HighContrast = highContrast;
            ApplyDpiScaling = applyDpiScaling;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the type of the marker symbol.
        /// </summary>
        public MarkerType MarkerType
        {
            get { return _markerType; }
            set { _markerType = value; }
        }

        /// <summary>
        /// Gets or sets the size of the marker symbol, in pixels.
        /// </summary>
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Gets or sets the color of the marker.
        /// </summary>
        public System.Drawing.Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Gets or sets whether to draw the outline of a marker.
        /// </summary>
        public bool DrawOutline
        {
            get { return _drawOutline; }
            set { _drawOutline = value; }
        }

        /// <summary>
        /// Gets or sets the outline color.
        /// </summary>
        public System.Drawing.Color OutlineColor
        {
            get { return _outlineColor; }
            set { _outlineColor = value; }
        }

        /// <summary>
        /// Gets or sets whether to draw marker in an empty box for high contrast.
        /// </summary>
        public bool HighContrast
        {
            get { return _highContrast; }
            set { _highContrast = value; }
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
            get { return SymbolType.Marker; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a copy of this <see cref="MarkerSymbol"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="MarkerSymbol"/>.</returns>
        public override Symbol Clone()
        {
            // The fields are copied directly, so the clone matches even when the properties would
            // not apply every value.
            MarkerSymbol clone = new MarkerSymbol(_markerType, _size, _color, _drawOutline, _outlineColor, _highContrast, _applyDpiScaling);
            return clone;
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Used to build an empty marker before ReadContentFromBinary fills it.
        /// </summary>
        internal MarkerSymbol()
        { }

        internal override void WriteContentToBinary(Brimeto.MGISSDK.Utilities.BlobWriter blobWriter)
        {
            // The marker type is cast to a 16-bit value, so MarkerType values must fit in ushort
            // to survive a save and load.
            blobWriter.WriteUInt16((ushort)_markerType);
            // Field order here must match ReadContentFromBinary exactly; adding a field means
            // adding it at the same place in both.
            blobWriter.WriteInt32(Size);
            blobWriter.WriteInt32(Color.ToArgb());
            blobWriter.WriteBool(DrawOutline);
            blobWriter.WriteInt32(OutlineColor.ToArgb());
            blobWriter.WriteBool(HighContrast);
            blobWriter.WriteBool(ApplyDpiScaling);
        }

        internal override void ReadContentFromBinary(Brimeto.MGISSDK.Utilities.BlobReader blobReader)
        {
            // The value is cast back without a check, so a number with no matching MarkerType
            // member still loads as that number.
            _markerType = (MarkerType)blobReader.ReadUInt16();
            Size = blobReader.ReadInt32();
            Color = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            DrawOutline = blobReader.ReadBool();
            OutlineColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            HighContrast = blobReader.ReadBool();
            ApplyDpiScaling = blobReader.ReadBool();
        }
        #endregion
    }
}
