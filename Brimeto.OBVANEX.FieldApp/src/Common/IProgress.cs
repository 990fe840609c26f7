namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Lets a background task report what it is doing.
    /// </summary>
    public interface IProgress
    {
        void SetMessage(string message);
    }
}
