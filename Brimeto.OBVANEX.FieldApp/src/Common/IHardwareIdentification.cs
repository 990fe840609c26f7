namespace Brimeto.OBVANEX.FieldApp.Common
{
    public interface IHardwareIdentification
    {
        /// <summary>
        /// An identifier for the hardware of the device the app runs on.
        /// </summary>
        string GetHardwareId();
    }
}
