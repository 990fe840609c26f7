namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The Android image blur.
    /// </summary>
    public class Blur : IBlur
    {
    }
}
