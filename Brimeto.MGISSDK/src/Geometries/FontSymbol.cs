using System;
using System.Drawing;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A symbol consisting of a character in a font.
    /// </summary>
    public class FontSymbol : PointSymbol
    {
        private string _fontName;
        private int _pointSize;
        private UInt16 _characterCode;
        private System.Drawing.Color _foreColor;
        private System.Drawing.Color _backColor;

        /// <summary>
        /// Creates a new <see cref="FontSymbol">FontSymbol</see> with the specified parameters.
        /// </summary>
        /// <param name="fontName">The name of the font to use, such as 'Arial'.</param>
        /// <param name="pointSize">The size of the character, in points.</param>
        /// <param name="characterCode">The code of the character within the font to be drawn.</param>
        /// <param name="foreColor">The font color</param>
        /// <param name="backColor">The background color</param>
        public FontSymbol(string fontName, int pointSize, UInt16 characterCode, System.Drawing.Color foreColor, System.Drawing.Color backColor)
        {
            FontName = fontName;
            PointSize = pointSize;
            CharacterCode = characterCode;
            ForeColor = foreColor;
            BackColor = backColor;
        }

        /// <summary>
        /// Gets or sets the font name.
        /// </summary>
        public string FontName
        {
            get { return _fontName; }
            set { _fontName = value; }
        }

        /// <summary>
        /// Gets or sets the point size.
        /// </summary>
        public int PointSize
        {
            get { return _pointSize; }
            set { _pointSize = value; }
        }

        /// <summary>
        /// Gets or sets the character code.
        /// </summary>
        public UInt16 CharacterCode
        {
            get { return _characterCode; }
            set { _characterCode = value; }
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        public System.Drawing.Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public System.Drawing.Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        internal override SymbolType SymbolType
        {
            get { return SymbolType.Font; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a copy of this FontSymbol.
        /// </summary>
        /// <returns>A copy of this FontSymbol.</returns>
        public override Symbol Clone()
        {
            FontSymbol clone = new FontSymbol(FontName, PointSize, CharacterCode, ForeColor, BackColor);
            return clone;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Used to build an empty symbol before ReadContentFromBinary fills it.
        /// </summary>
        internal FontSymbol()
        {
        }

        internal override void WriteContentToBinary(Brimeto.MGISSDK.Utilities.BlobWriter blobWriter)
        {
            // Written and read in the same order: name, size, character code, then the two colours
            // as ARGB integers.
            blobWriter.WriteString(FontName);
            blobWriter.WriteInt32(PointSize);
            // The character code is 16 bits wide in both the property and the stream, so codes
            // above 65535 cannot be stored.
            blobWriter.WriteUInt16(CharacterCode);
            blobWriter.WriteInt32(ForeColor.ToArgb());
            blobWriter.WriteInt32(BackColor.ToArgb());
        }

        internal override void ReadContentFromBinary(Brimeto.MGISSDK.Utilities.BlobReader blobReader)
        {
            FontName = blobReader.ReadString();
            PointSize = blobReader.ReadInt32();
            CharacterCode = blobReader.ReadUInt16();
            ForeColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
            BackColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
        }
        #endregion
    }
}
