using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Brimeto.MGISSDK.Utilities
{
  /// <summary>
  /// Some helper methods for transparent images.
  /// </summary>
  public sealed class AlphaImage : IDisposable
  {
    /// <summary>
    /// The image.
    /// </summary>
    private System.Drawing.Image _image;

    /// <summary>
    /// Initializes new instance of AlphaImage.
    /// </summary>
    public AlphaImage(System.Drawing.Image image)
    {
      // The instance takes ownership of the image and disposes it in Dispose, so callers must not
      // dispose it themselves.
      _image = image;
    }

    /// <summary>
    /// Dispose the object.
    /// </summary>
    public void Dispose()
    {
      // Dispose does not clear the field, so a disposed instance still reports the old image and
      // Draw would use a disposed image.
      if (_image != null)
        _image.Dispose();
    }

    /// <summary>
    /// Create instance of AlphaImage from a file.
    /// </summary>
    /// <param name="path"></param>
    /// <returns>New instance of AlphaImage.</returns>
    public static AlphaImage CreateFromFile(string path)
    {
      return new AlphaImage(new Bitmap(path));
    }

    /// <summary>
    /// Create instance of AlphaImage from a stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static AlphaImage CreateFromStream(System.IO.Stream stream)
    {
      // A Bitmap built from a stream may keep reading that stream, so a copy is made that does not
      // depend on it once closed.
      Bitmap tempBitmap = new Bitmap(stream); 
      // clone it so we don't get memory problems with closed stream on the clone.
      Bitmap newBitmap = new Bitmap(tempBitmap);
      // The first bitmap is not disposed here; only the copy is owned by the returned instance.
      return new AlphaImage(newBitmap);
    }

    /// <summary>
    /// Draw the image within the destination rectangle.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="destination"></param>
    public void Draw(Graphics g, Rectangle destination)
    {
      if (_image != null)
      {
        // The whole image is scaled into the destination rectangle; differing aspect ratios
        // stretch it.
        Rectangle sourceRectangle = new Rectangle(0, 0, _image.Width, _image.Height);
        g.DrawImage(_image, destination, sourceRectangle, GraphicsUnit.Pixel);
      }
    }

    /// <summary>
    /// Gets the size of this image.
    /// </summary>
    /// <value>The size of this image.</value>
    public Size Size
    {
      get
      {
        return new Size(this.Width, this.Height);
      }
    }

    /// <summary>
    /// Gets the width of this image.
    /// </summary>
    /// <value>The width of this image, or 0 if image is null.</value>
    public int Width
    {  
      get
      {
        // A null image yields zero width and height rather than throwing.
        return _image == null ? 0 : _image.Width;
      }
    }

    /// <summary>
    /// Gets the height of this image.
    /// </summary>
    /// <value>The image height, or 0 if image is null.</value>
    public int Height
    {
      get
      {
        return _image == null ? 0 : _image.Height;
      }
    }

    /// <summary>
    /// The image itself, which an ImageSymbol writes when it is serialized.
    /// </summary>
    internal System.Drawing.Image Image
    {
      get { return _image; }
    }

  }
}
