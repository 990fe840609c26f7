namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Handler for the event raised when settings have been changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event data.</param>
    public delegate void SettingsChangedEventHandler(object sender, SettingsChangedEventArgs e);
}
