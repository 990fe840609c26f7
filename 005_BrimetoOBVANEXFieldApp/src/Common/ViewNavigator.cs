using GalaSoft.MvvmLight.Views;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Navigation the app starts outside a view model.
    /// </summary>
    public static class ViewNavigator
    {
        private static INavigationService NavigationService
        {
            get { return Services.Get<INavigationService>(); }
        }

        /// <summary>
        /// Home when signed in, else the sign-in screen. Either one replaces the screen shown now.
        /// </summary>
        public static void ShowHome()
        {
            Replace(ApplicationController.Instance.IsSignedIn ? "HomeView" : "LoginView");
        }

        public static void ShowLogin()
        {
            Replace("LoginView");
        }

        public static void GoBack()
        {
            NavigationService.GoBack();
        }

        public static void ShowReceiverList()
        {
            NavigationService.NavigateTo("ReceiversView");
        }

        public static void ShowDeveloperTesting()
        {
            NavigationService.NavigateTo("DeveloperTestingView");
        }

        private static void Replace(string pageKey)
        {
            var current = CustomActivityBase.CurrentActivity;
            NavigationService.NavigateTo(pageKey);
            if (current != null)
            {
                current.Finish();
            }
        }
    }
}
