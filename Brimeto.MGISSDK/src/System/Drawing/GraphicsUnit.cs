namespace System.Drawing
{
    /// <summary>
    /// Unit of measure for drawing.
    /// </summary>
    public enum GraphicsUnit
    {
        /// <summary>
        /// Device pixels.
        /// </summary>
        Pixel = 0,
    }
}
