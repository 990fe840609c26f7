namespace Brimeto.OBVANEX.FieldApp.Maps
{
    /// <summary>
    /// Takes a message from the map page: a "callback:" URL the page opened.
    /// </summary>
    public delegate void JavaScriptCallbackEventHandler(string url);

    /// <summary>
    /// The web view holding the map page: runs scripts in it and passes on its callbacks.
    /// </summary>
    public interface IJavaScriptHost
    {
        event JavaScriptCallbackEventHandler Callback;

        string InvokeScript(string script);
    }
}
