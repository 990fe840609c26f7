namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Blurs images, such as the backdrop of the project list.
    /// </summary>
    public interface IBlur
    {
        /// <summary>
        /// The encoded image, blurred, as a JPEG.
        /// </summary>
        byte[] BlurImage(byte[] image);
    }
}
