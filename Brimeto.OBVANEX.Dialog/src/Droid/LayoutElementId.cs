namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// The layouts the button and checkbox elements ask for, under their own names. Each value is
    /// the DroidResources.ElementLayout value of the same layout, so it maps the same way.
    /// </summary>
    public enum LayoutElementId
    {
        ToolbarButton = (int)DroidResources.ElementLayout.dialog_button_center,
        ToolbarButtonLeft = (int)DroidResources.ElementLayout.dialog_button_left,
        ToolbarButtonRight = (int)DroidResources.ElementLayout.dialog_button_right,
        BooleanElement = (int)DroidResources.ElementLayout.dialog_boolfieldright
    }
}
