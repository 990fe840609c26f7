using Android.Text;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// The layout ids the elements name after the kind of input they take: InputTypes.None for a
    /// value that is picked rather than typed (date and time, sub-inspection), shown as a caption
    /// with the value below and a choice indicator; InputTypes.Boolean for the yes/no row.
    /// Android's InputTypes has neither, so they are added to it here, for this assembly only.
    /// </summary>
    internal static class InputTypeLayouts
    {
        extension(InputTypes)
        {
            public static int None
            {
                get { return (int)DroidResources.ElementLayout.dialog_choicefieldbelow; }
            }

            public static int Boolean
            {
                get { return (int)DroidResources.ElementLayout.dialog_yesno; }
            }
        }
    }
}
