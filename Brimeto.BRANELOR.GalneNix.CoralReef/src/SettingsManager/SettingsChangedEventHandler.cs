namespace Brimeto.BRANELOR.GalneNix.CoralReef.SettingsManager
{
    /// <summary>
    /// Handler signature for settings change notifications. The change details travel in e.
    /// </summary>
    public delegate void SettingsChangedEventHandler(object sender, SettingsChangedEventArgs e);
}
