namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Looks up a localised string by name.
    /// </summary>
    public interface IStringManager
    {
        string GetString(string name);

        string GetString(string name, params object[] list);
    }
}
