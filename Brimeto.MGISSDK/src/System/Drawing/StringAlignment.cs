namespace System.Drawing
{
    /// <summary>
    /// Alignment of text.
    /// </summary>
    public enum StringAlignment
    {
        /// <summary>
        /// Aligned near.
        /// </summary>
        Near = 0,

        /// <summary>
        /// Aligned in the center.
        /// </summary>
        Center = 1,

        /// <summary>
        /// Aligned far.
        /// </summary>
        Far = 2,
    }
}
