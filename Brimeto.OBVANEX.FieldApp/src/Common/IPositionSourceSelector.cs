namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Switches the application's position source and stores the choice.
    /// </summary>
    public interface IPositionSourceSelector
    {
        void SelectInternalPositionSource();

        void SelectBranelorPositionSource(DeviceInfo deviceInfo);

        void SelectSsiPositionSource(DeviceInfo deviceInfo);

        void SelectSsiPositionSourceBlueBottle();

        bool IsUsingInternal { get; }
    }
}
