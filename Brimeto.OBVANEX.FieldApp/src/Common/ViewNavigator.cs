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
        /// The inspection edition (projects without jobs) has its own home and sign-in.
        /// </summary>
        public static void ShowHome()
        {
            if (ApplicationController.Instance.IsSignedIn)
                Replace(ApplicationController.Instance.Edition.SupportsJobs ? "HomeView" : "FIHomeView");
            else
                ShowLogin();
        }

        public static void ShowLogin()
        {
            Replace(ApplicationController.Instance.Edition.SupportsJobs ? "LoginView" : "FILoginView");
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
