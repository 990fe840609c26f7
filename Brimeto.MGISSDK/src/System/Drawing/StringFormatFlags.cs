namespace System.Drawing
{
    /// <summary>
    /// Formatting options for text.
    /// </summary>
    [Flags]
    public enum StringFormatFlags
    {
        /// <summary>
        /// Text is not wrapped.
        /// </summary>
        NoWrap = 4096,

        /// <summary>
        /// Text is not clipped.
        /// </summary>
        NoClip = 16384,
    }
}
