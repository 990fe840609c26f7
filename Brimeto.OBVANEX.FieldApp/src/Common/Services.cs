using GalaSoft.MvvmLight.Ioc;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The services App.Initialize and the position sources register.
    /// </summary>
    public static class Services
    {
        public static T Get<T>()
        {
            return SimpleIoc.Default.GetInstance<T>();
        }
    }
}
