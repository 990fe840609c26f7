namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Makes the Android form elements (Brimeto.OBVANEX.Dialog.Droid).
    /// </summary>
    public class AndroidElementFactory : IElementFactory
    {
    }
}
