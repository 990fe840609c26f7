namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// Layout ids by kind of element. A pick list is a caption with its chosen value below and a
    /// choice indicator.
    /// </summary>
    public static class ElementType
    {
        public const int List = (int)DroidResources.ElementLayout.dialog_choicefieldbelow;
    }
}
