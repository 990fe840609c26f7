using GalaSoft.MvvmLight.Ioc;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Holds one instance of each view model; a screen's base class takes its view model from here.
    /// </summary>
    public class ViewModelLocator
    {
        public static void Initialize()
        {
            SimpleIoc.Default.Register<HomeViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
        }

        /// <summary>
        /// A view model not registered by Initialize is registered on first use.
        /// </summary>
        public static T Get<T>() where T : ViewModelBaseEx
        {
            if (!SimpleIoc.Default.IsRegistered<T>())
            {
                SimpleIoc.Default.Register<T>();
            }
            return SimpleIoc.Default.GetInstance<T>();
        }
    }
}
