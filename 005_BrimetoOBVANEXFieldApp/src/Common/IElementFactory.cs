namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Makes the platform's form elements.
    /// </summary>
    public interface IElementFactory
    {
    }
}
