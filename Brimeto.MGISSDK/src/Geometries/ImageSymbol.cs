using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.MGISSDK.Geometries
{
    /// <summary>
    /// A symbol containing an arbitrary image.
    /// </summary>
    /// <example>
    /// The following code demonstrates how to create an ImageSymbol using a file containing an image:
    /// <code>
    /// Bitmap pointImage = (Bitmap)System.Drawing.Image.FromFile("airplane.bmp");    //load in bitmap image from a file
    /// ImageSymbol pointSym = new ImageSymbol(pointImage, 45.0);    //create a point symbol with orientation of 45 degrees
    /// Feature pointFeature = new Feature(new Point(position), pointSym);
    /// pointsLayer.FeatureArray.Add(pointFeature);   //add feature to layer
    /// </code>
    /// </example>
    public class ImageSymbol : PointSymbol
    {
        private Image _image;
        private double _orientation;
        private bool _drawTransparent;
        private System.Drawing.Color _transparentColor;
        private AlphaImage _alphaImage;
        /// <summary>
        /// Creates a new <see cref="ImageSymbol">ImageSymbol</see> with the specified image and orientation.
        /// </summary>
        /// <param name="image">The image to be used for the point. If null, no image is drawn.</param>
        /// <param name="orientation">The orientation of the image, in degrees. 0 degrees is to the right and angle increases counter-clockwise.</param>
        /// <remarks>
        /// The <see cref="Brimeto.MGISSDK.Layers.Layer" /> orientation is added to the specified <b>orientation</b>.
        /// </remarks>
        /// <example>
        /// The following code demonstrates the use of the ImageSymbol constructor:
        /// <code>
        /// Bitmap pointImage = (Bitmap) System.Drawing.Image.FromFile("airplane.bmp");    //load in bitmap image from a file
        /// ImageSymbol pointSym = new ImageSymbol(pointImage, 45.0);    //create a point symbol with orientation of 45 degrees
        /// Feature pointFeature = new Feature(new Point(position), pointSym);
        /// pointsLayer.FeatureArray.Add(pointFeature);   //add feature to layer
        /// </code>
        /// </example>
        public ImageSymbol(Image image, double orientation)
        {
            Image = image;
            Orientation = orientation;
            // TransparentColor is left at its default and is ignored while DrawTransparent is
            // false.
            DrawTransparent = false;
        }

        /// <summary>
        /// Creates a new <see cref="ImageSymbol">ImageSymbol</see> with the specified image and orientation and
        /// allows transparency of the image to be specified.
        /// </summary>
        /// <param name="image">The image to be used for the point. If null, no image is drawn.</param>
        /// <param name="orientation">The orientation of the image, in degrees. 0 degrees is to the right and angle increases counter-clockwise.</param>
        /// <param name="drawTransparent">Controls whether areas of the image can be transparent or not.</param>
        /// <param name="transparentColor">The color to use as transparent. Only used when <b>drawTransparent</b> is true.</param>
        /// <remarks>
        /// The <see cref="Brimeto.MGISSDK.Layers.Layer" /> orientation is added to the specified <b>orientation</b>.
        /// </remarks>
        /// <example>
        /// The following code demonstrates the use of the ImageSymbol constructor:
        /// <code>
        /// Bitmap pointImage = (Bitmap)System.Drawing.Image.FromFile("airplane.bmp");    //load in bitmap image from a file
        /// ImageSymbol pointSym = new ImageSymbol(pointImage, 45.0, true, Color.White);    //create a point symbol with orientation of 45 degrees and white transparent
        /// Feature pointFeature = new Feature(new Point(position), pointSym);
        /// pointsLayer.FeatureArray.Add(pointFeature);   //add feature to layer
        /// </code>
        /// </example>
        public ImageSymbol(Image image, double orientation, bool drawTransparent, System.Drawing.Color transparentColor)
        {
            Image = image;
            Orientation = orientation;
            DrawTransparent = drawTransparent;
            TransparentColor = transparentColor;
        }

        /// <summary>
        /// Creates a new <see cref="ImageSymbol"/> with the specified AlphaImage and orientation.
        /// </summary>
        /// <param name="alphaImage">The AlphaImage to be used for the point. If null, no image is drawn.</param>
        /// <param name="orientation">The orientation of the image, in degrees. 0 degrees is to the right and angle increases counter-clockwise.</param>
        /// <remarks>
        /// The <see cref="Brimeto.MGISSDK.Layers.Layer"/> orientation is added to the specified <b>orientation</b>.
        /// </remarks>
        public ImageSymbol(AlphaImage alphaImage, double orientation)
        {
            // This constructor leaves Image null and DrawTransparent false, so only the AlphaImage
            // is set.
            AlphaImage = alphaImage;
            Orientation = orientation;
        }

        /// <summary>
        /// Gets or sets the image of the symbol. If null, no image is drawn.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Gets or sets the orientation of the image, in degrees. Zero degrees is to the right and angles increase counter-clockwise.
        /// </summary>
        /// <remarks>
        /// The <see cref="Brimeto.MGISSDK.Layers.Layer"/> orientation is added to the Orientation to determine the orientation at which the symbol is drawn. 
        /// </remarks>
        public double Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        /// <summary>
        /// Gets or sets whether the image should have transparent areas or not.
        /// </summary>
        /// <remarks>
        /// If true, the <b>TransparentColor</b> is drawn as transparent in the image.
        /// </remarks>
        public bool DrawTransparent
        {
            get { return _drawTransparent; }
            set { _drawTransparent = value; }
        }

        /// <summary>
        /// When DrawTransparent is true, this is the Color in the image that is drawn as transparent.
        /// </summary>
        public System.Drawing.Color TransparentColor
        {
            get { return _transparentColor; }
            set { _transparentColor = value; }
        }

        /// <summary>
        /// Gets or sets the AlphaImage for the symbol. If null, no image is drawn.
        /// </summary>
        public AlphaImage AlphaImage
        {
            get { return _alphaImage; }
            set { _alphaImage = value; }
        }

        internal override SymbolType SymbolType
        {
            get { return SymbolType.Image; }
        }

        #region Public Methods

        /// <summary>
        /// Creates a copy of this ImageSymbol.
        /// </summary>
        /// <returns>A copy of this ImageSymbol.</returns>
        public override Symbol Clone()
        {
            // Image and AlphaImage references are shared with the copy, not duplicated, so
            // changing the pixels of one changes both symbols.
            ImageSymbol clone = new ImageSymbol(Image, Orientation, DrawTransparent, TransparentColor);
            clone.AlphaImage = AlphaImage;
            return clone;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Parameterless constructor used when a symbol is created empty and then filled by
        /// ReadContentFromBinary.
        /// </summary>
        internal ImageSymbol()
        {

        }

        internal override void WriteContentToBinary(Brimeto.MGISSDK.Utilities.BlobWriter blobWriter)
        {
            // The image is always stored as PNG, so the reader gets a Bitmap back whatever format
            // the source image had.
            MemoryStream stream = new MemoryStream();
            // A symbol built from an AlphaImage has a null Image, so the AlphaImage's pixels are
            // saved instead; PNG keeps their alpha, and they are read back as Image.
            (Image ?? AlphaImage.Image).Save(stream, ImageFormat.Png);
            byte[] imageBuffer = stream.ToArray();
            blobWriter.WriteBlob(imageBuffer);
            // Fields must be written in the same order ReadContentFromBinary reads them; the
            // stream carries no field names.
            blobWriter.WriteDouble(Orientation);
            blobWriter.WriteBool(DrawTransparent);
            // Colour goes out as a packed 32-bit ARGB value and comes back through Color.FromArgb,
            // so named colours return as plain ARGB colours.
            blobWriter.WriteInt32(TransparentColor.ToArgb());
        }

        internal override void ReadContentFromBinary(Brimeto.MGISSDK.Utilities.BlobReader blobReader)
        {
            byte[] imageBuffer = blobReader.ReadBlob();
            // The MemoryStream is handed to the Bitmap and kept open, as the Bitmap may read from
            // its stream after construction.
            Image = new Bitmap(new MemoryStream(imageBuffer));
            Orientation = blobReader.ReadDouble();
            DrawTransparent = blobReader.ReadBool();
            TransparentColor = System.Drawing.Color.FromArgb(blobReader.ReadInt32());
        }
        #endregion
    }
}
