using System;
using System.Collections.Generic;
using System.Drawing;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A symbol that contains multiple symbols each of which will be draw on top of one another.
    /// </summary>
    /// <remarks>
    /// This allows effects such as drawing multiple images on top of one another to create an image or animation effect.
    /// </remarks>
    public class MultiSymbol : Symbol
    {
        private List<Symbol> _symbols;

        /// <summary>
        /// Creates a new MultiSymbol and initializes its collection of Symbols.
        /// </summary>
        public MultiSymbol()
        {
            Symbols = new List<Symbol>();
        }

        /// <summary>
        /// Creates a new MultiSymbol from a given collection of images. Primarily used for animating a MultiPoint.
        /// </summary>
        /// <param name="images">A collection of images which will make up Symbols for this MultiSymbol.</param>
        public MultiSymbol(IEnumerable<Image> images) :
            this(images, false, Color.Transparent)
        { }

        /// <summary>
        /// Creates a new MultiSymbol from a given collection of images. Primarily used for animating a MultiPoint.
        /// </summary>
        /// <param name="images">A collection of images which will make up Symbols for this MultiSymbol.</param>
        /// <param name="drawTransparent">Whether this Symbol should draw a transparent color in its images.</param>
        /// <param name="transparentColor">The color to be drawn for transparency. This is not a true alpha-blending of colors, it simply defines the color which will not be drawn.</param>
        public MultiSymbol(IEnumerable<Image> images, bool drawTransparent, Color transparentColor)
            : this()
        {
            foreach (Image image in images)
            {
                // Each image becomes an ImageSymbol with orientation 0 and the shared transparency
                // settings.
                Symbols.Add(new ImageSymbol(image, 0, drawTransparent, transparentColor)); 
            }
        }

        /// <summary>
        /// Creates a new MultiSymbol from a given collection of AlphaImages. Primarily used for animating a MultiPoint.
        /// </summary>
        /// <param name="alphaImages">A collection of AlphaImages which will make up Symbols for this MultiSymbol.</param>
        public MultiSymbol(IEnumerable<AlphaImage> alphaImages) :
            this()
        {
            foreach (AlphaImage alphaImage in alphaImages)
            {
                Symbols.Add(new ImageSymbol(alphaImage, 0));
            }
        }

        /// <summary>
        /// Gets or sets the collection of Symbols which make up this MultiSymbol.
        /// </summary>
        public List<Symbol> Symbols
        {
            get { return _symbols; }
            set { _symbols = value; }
        }

        internal override SymbolType SymbolType
        {
            get { return SymbolType.Multi; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a copy of this MultiSymbol.
        /// </summary>
        /// <returns>A copy of this MultiSymbol.</returns>
        public override Symbol Clone()
        {
            MultiSymbol clone = new MultiSymbol();
            // Each child is cloned in turn, giving a deep copy of the list at this level.
            foreach (Symbol symbol in this.Symbols)
                clone.Symbols.Add(symbol.Clone());
            return clone;
        }
        #endregion

        #region Internal Methods

        internal override void WriteContentToBinary(BlobWriter blobWriter)
        {
            // The count comes first so the reader knows how many type-tagged children follow.
            blobWriter.WriteInt32(Symbols.Count);
            foreach (Symbol symbol in Symbols)
            {
                // Each child is prefixed with its SymbolType so the reader can create the right
                // subclass; nested MultiSymbols recurse the same way.
                blobWriter.WriteUInt16((ushort)symbol.SymbolType);
                symbol.WriteContentToBinary(blobWriter);
            }
        }

        internal override void ReadContentFromBinary(BlobReader blobReader)
        {
            int count = blobReader.ReadInt32();
            for (int symbolIndex = 0; symbolIndex < count; ++symbolIndex)
            {
                int symbolTypeValue = blobReader.ReadUInt16();
                // Symbol.Create picks the subclass from the stored type tag, and the child then
                // reads its own fields.
                Symbol symbol = Symbol.Create((SymbolType)symbolTypeValue);
                symbol.ReadContentFromBinary(blobReader);
                // Read symbols are appended to the current list, so loading into a non-empty
                // MultiSymbol keeps the existing ones.
                Symbols.Add(symbol);
            }
        }

        #endregion
    }
}
