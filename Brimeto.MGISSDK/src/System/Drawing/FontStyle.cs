namespace System.Drawing
{
    /// <summary>
    /// Style of a font.
    /// </summary>
    public enum FontStyle
    {
        /// <summary>
        /// Regular text.
        /// </summary>
        Regular = 0,

        /// <summary>
        /// Bold text.
        /// </summary>
        Bold = 1,

        /// <summary>
        /// Italic text.
        /// </summary>
        Italic = 2,
    }
}
