using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Positions;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The application's state shared by every screen: the position source, the network, the
    /// signed-in account and the data.
    /// </summary>
    public partial class ApplicationController
    {
        private IPositionSource _positionSource;
        private string _userName;

        public ApplicationController()
        {
            Directory.CreateDirectory(DataFolder);
            Log.Instance = new FileLogger(DataFolder);
            ConnectionMonitor = new ConnectionMonitor();
            Edition = new Edition(!SettingsManager.Instance.InspectionEdition);
            DataManager = new DataManager();
            Instance = this;
            RestoreProject();
        }

        public static ApplicationController Instance { get; private set; }

        /// <summary>
        /// The app's own folder for its settings, logs and data.
        /// </summary>
        public static string DataFolder
        {
            get { return Android.App.Application.Context.FilesDir.AbsolutePath; }
        }

        public event EventHandler PositionSourceChanged;

        /// <summary>
        /// Raised when the user signs in or out.
        /// </summary>
        public event EventHandler SignedInChanged;

        public IPositionSource PositionSource
        {
            get { return _positionSource; }
            set
            {
                if (_positionSource != value)
                {
                    _positionSource = value;
                    if (PositionSourceChanged != null)
                    {
                        PositionSourceChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public ConnectionMonitor ConnectionMonitor { get; private set; }

        public IHardwareIdentification HardwareIdentification { get; set; }

        public Edition Edition { get; private set; }

        public DataManager DataManager { get; private set; }

        /// <summary>
        /// The signed-in user, or null.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            private set
            {
                _userName = value;
                if (SignedInChanged != null)
                {
                    SignedInChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool IsSignedIn
        {
            get { return UserName != null; }
        }

        /// <summary>
        /// A client of the sign-in and sync service carrying the stored session.
        /// </summary>
        public ServiceClient CreateServiceClient()
        {
            return new ServiceClient(SettingsManager.Instance.ServiceUrl, SettingsManager.Instance.SessionToken);
        }

        public void AppStarting(string systemInfo)
        {
            Log.Instance.InfoFormat("Application starting: {0}", systemInfo);
        }

        /// <summary>
        /// Signs in with the stored session. A session the service refuses is dropped; when the service
        /// can't be reached the last user stays signed in, to work offline.
        /// </summary>
        public void AttemptAutoLogin()
        {
            var settings = SettingsManager.Instance;
            if (string.IsNullOrEmpty(settings.SessionToken))
            {
                return;
            }
            try
            {
                string user = CreateServiceClient().GetSessionUser();
                if (user == null)
                {
                    Log.Instance.Info("Stored session refused; sign-in needed");
                    settings.SessionToken = string.Empty;
                    return;
                }
                UserName = user;
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Sign-in service not reached; working offline", ex);
                UserName = settings.LastIndentificationText;
            }
        }

        /// <summary>
        /// Signs in; a refusal or an unreachable service throws, with the reason as its message.
        /// </summary>
        public void SignIn(string user, string password)
        {
            var client = CreateServiceClient();
            string name = client.SignIn(user, password);
            SettingsManager.Instance.SessionToken = client.Token;
            SettingsManager.Instance.LastIndentificationText = user;
            Log.Instance.InfoFormat("Signed in as {0}", name);
            UserName = name;
        }

        /// <summary>
        /// Ends the session here, and at the service when it can be reached.
        /// </summary>
        public void SignOut()
        {
            try
            {
                CreateServiceClient().SignOut();
            }
            catch (Exception ex)
            {
                Log.Instance.Error("Sign-out not sent to the service", ex);
            }
            SettingsManager.Instance.SessionToken = string.Empty;
            Log.Instance.InfoFormat("Signed out {0}", UserName);
            UserName = null;
        }

        /// <summary>
        /// Exchanges the data with the service; returns what was done. A session the service no longer
        /// knows signs the user out.
        /// </summary>
        public string Sync()
        {
            if (!ConnectionMonitor.IsConnected)
            {
                return "No network connection";
            }
            var client = CreateServiceClient();
            if (client.GetSessionUser() == null)
            {
                SettingsManager.Instance.SessionToken = string.Empty;
                UserName = null;
                return "Please sign in again";
            }
            return SyncData(client);
        }

        public void SetLocale(string locale)
        {
            var culture = new CultureInfo(locale);
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        /// <summary>
        /// The app is leaving a screen for another app's (camera, e-mail); it is not being closed.
        /// </summary>
        public void StartingExternalActivity()
        {
            AndroidLifecycleMonitor.Instance.ExternalActivityStarting();
        }

        /// <summary>
        /// Stops the position source and the main-thread work before the process ends.
        /// </summary>
        public void AppExiting()
        {
            Log.Instance.Info("Application exiting");
            if (PositionSource != null)
            {
                PositionSource.Disconnect();
            }
            Services.Get<IMainThreadInvoker>().AppIsExiting();
        }

        /// <summary>
        /// Logs an error when an event that should have been left by every subscriber still has some.
        /// </summary>
        public void CheckEventHasNoSubscribers(Delegate eventDelegate)
        {
            if (eventDelegate != null)
            {
                Log.Instance.ErrorFormat("Event still has subscribers: {0}",
                    string.Join(", ", eventDelegate.GetInvocationList().Select(d => d.Method.DeclaringType + "." + d.Method.Name)));
            }
        }
    }
}
