using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Base of the app's view models: the services they navigate and ask the user through.
    /// </summary>
    public class ViewModelBaseEx : ViewModelBase
    {
        protected INavigationService NavigationService
        {
            get { return Services.Get<INavigationService>(); }
        }

        protected IAlertService AlertService
        {
            get { return Services.Get<IAlertService>(); }
        }
    }
}
