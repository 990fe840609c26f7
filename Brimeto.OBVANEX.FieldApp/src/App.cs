/*
 * Holds application-wide statics and wires up the platform services at start-up. Initialize
 * registers each Android implementation with the default SimpleIoc container and passes true, so
 * every instance is created immediately rather than on first request. The view-model locator, by
 * contrast, is created lazily on first access. The navigation service maps string page keys to
 * view types.
 */
using Android.Content;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public static class App
    {
        private static ViewModelLocator _locator;

        /// <summary>
        /// Must be assigned before Initialize, because the compass is constructed immediately with
        /// this context.
        /// </summary>
        public static Context ApplicationContext { get; set; }

        public static ViewModelLocator Locator
        {
            get
            {
                // ReSharper disable once ConvertPropertyToExpressionBody
                return _locator ?? (_locator = new ViewModelLocator());
            }
        }

        public static void Initialize()
        {
            var ioc = SimpleIoc.Default;

            // The navigation service is built before registration, and the factory returns that
            // same instance.
            var navigationService = CreateNavigationService();
            ioc.Register<INavigationService>(() => navigationService, true);
            ioc.Register<IMainThreadInvoker>(() => new AndroidMainThreadInvoker(), true);
            ioc.Register<IAlertService>(() => new AndroidAlertService(), true);
            ioc.Register<IPositionSourceSelector>(() => new AndroidPositionSourceSelector(), true);
            ioc.Register<ICompass>(() => new AndroidCompass(ApplicationContext), true);
            ioc.Register<IBlur>(() => new Blur(), true);
            ioc.Register<IElementFactory>(() => new AndroidElementFactory(), true);
            ioc.Register<ISystemInformation>(() => new AndroidSystemInformation(), true);
        }

        /// <summary>
        /// Callers navigate by these keys. A few keys differ from the type name: for example,
        /// "GnssView" opens GnssStatusView and "ReceiversView" opens ReceiverListView.
        /// </summary>
        private static INavigationService CreateNavigationService()
        {
            // Create the navigation service
            var navigationService = new CustomNavigationService();
            navigationService.Configure("AboutView", typeof(AboutView));
            navigationService.Configure("AntennaSettingsView", typeof(AntennaSettingsView));
            navigationService.Configure("DeveloperTestingView", typeof(DeveloperTestingView));
            // DrawView is taken from the Common namespace.
            navigationService.Configure("DrawView", typeof(Common.DrawView));
            navigationService.Configure("FeatureListView", typeof(FeatureListView));
            navigationService.Configure("FeatureTypesListView", typeof(FeatureTypesListView));
            navigationService.Configure("FormView", typeof(FormView));
            navigationService.Configure("GnssView", typeof(GnssStatusView));
            navigationService.Configure("HomeView", typeof(HomeView));
            navigationService.Configure("ImageReviewView", typeof(ImageReviewView));
            navigationService.Configure("JobDetailView", typeof(JobDetailView));
            navigationService.Configure("JobListView", typeof(JobListView));
            navigationService.Configure("LeafletMapView", typeof(LeafletMapView));
            navigationService.Configure("LeafletMapCaptureView", typeof(LeafletMapCaptureView));
            navigationService.Configure("LoginView", typeof(LoginView));
            navigationService.Configure("ProjectListView", typeof(ProjectListView));
            navigationService.Configure("ReceiversView", typeof(ReceiverListView));
            navigationService.Configure("RtxSubscriptionView", typeof(RtxSubscriptionView));
            navigationService.Configure("SettingsView", typeof(SettingsView));
            navigationService.Configure("FILoginView", typeof(FILoginView));
            navigationService.Configure("FIHomeView", typeof(FIHomeView));
            navigationService.Configure("FIInspectionListView", typeof(FIInspectionListView));
            navigationService.Configure("FISubInspectionView", typeof(FISubInspectionView));
            navigationService.Configure("TutorialView", typeof(TutorialView));
            return navigationService;
        }
    }
}
