/*
 * Acts as the launcher activity: it shows a splash layout while it sets up the application's
 * shared services. OnStart calls OnInitialise, with a 50 ms delay when
 * ApplicationController.Instance is still null. OnInitialise does its work only in that case: it
 * creates the settings store, view models, controller, and the position, network and hardware
 * sources, then tries auto-login and navigates home. Because the activity is marked NoHistory, it
 * is not kept on the back stack once the app moves on.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.MGISSDK.Utilities;
using Brimeto.Ssi.DriverManagement;
using Brimeto.Ssi.DriverManagement.Android;
using Brimeto.OBVANEX.Resources;
using Brimeto.OBVANEX.FieldApp.Maps;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Splash screen activity, displayed while the application
	/// is initialising.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.LayoutDirection, 
		Theme = "@style/Theme.Splash")]
	public class SplashActivity : CustomActivityBase
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Splash);
			Title = TerraFlexStrings.BrimetoTerraFlex;
			// When this activity is not the root of its task, it finishes at once instead of
			// showing the splash again.
			if (!IsTaskRoot)
			{
				Finish();
				return;
			}
			SupportActionBar.Hide();
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (ApplicationController.Instance == null)
			{
                // Needed to delay this so that the view can be shown on screen
                new Handler().PostDelayed(OnInitialise, 50);
                return;
            }
            OnInitialise();
        }

		/// <summary>
		/// Moving the task to the back keeps the process alive instead of finishing the launcher
		/// activity.
		/// </summary>
		public override void OnBackPressed()
		{
			// swallow back-key to avoid closing the app
			MoveTaskToBack(true);
		}

		/// <summary>
		/// Initialises the application and subsystems.
		/// </summary>
		private void OnInitialise()
		{
            if (ApplicationController.Instance == null)
            {
                // Hooked first so that exceptions from the later startup steps reach
                // OnUnhandledException and are logged.
                AndroidEnvironment.UnhandledExceptionRaiser += OnUnhandledException;

                Context applicationContext = ApplicationContext;
				App.ApplicationContext = applicationContext;

				// The settings store has to exist before SettingsManager.Instance is read further
				// down.
				SettingsManager.Create(new AndroidSettingsStore(applicationContext));
				
                App.Initialize();

                ViewModelLocator.Initialize();
                AndroidLifecycleMonitor.Create(Application);
                ApplicationController controller = new ApplicationController();
                controller.AppStarting(SystemInfo2JSON);

                controller.PositionSource = new AndroidPositionSource(applicationContext);

                controller.ConnectionMonitor.NetworkReporter = new AndroidNetworkReporter(applicationContext);
                controller.HardwareIdentification = new AndroidHardwareIdentification(applicationContext);

				// Seeds the identification text with the device user name only when it is empty;
				// the cast holds because the Android identification was assigned just above.
				if (SettingsManager.Instance.LastIndentificationText.Length == 0)
				{
					SettingsManager.Instance.LastIndentificationText = ((AndroidHardwareIdentification)controller.HardwareIdentification).UserName;
				}

				// Ssi setup failures do not stop startup: InitializeSsiPositionSource records them
				// in SsiPositionSource.LicenseError, which the settings screen checks before
				// showing the receiver list.
				InitializeBranelorPositionSource();
				InitializeSsiPositionSource();

                new MapModel();
                
                SystemInfoLogger.LogSystemInfo();
            
				// A stored locale is applied only when debug options are on and the value is not
				// empty.
				if (SettingsManager.Instance.DebugOptionsEnabled)
				{
					string locale = SettingsManager.Instance.Locale;
					if (!string.IsNullOrEmpty(locale))
					{
						controller.SetLocale(locale);
					}
				}

				// compute display density in dots per inch
				float densityDpi = Android.App.Application.Context.Resources.DisplayMetrics.Density * 160.0f;
				// Density is the scale against the 160 dpi baseline, so a density of 2.0 gives 320
				// dpi.
				Brimeto.MGISSDK.Utilities.Display.Initialize(densityDpi);

				controller.AttemptAutoLogin();
				ViewNavigator.ShowHome();
			}
		}

        private void InitializeBranelorPositionSource()
		{
            BranelorPositionSource.Initialize();
		}

		private void InitializeSsiPositionSource()
		{
			try
			{
				// Any exception from these steps, including a failed assembly load, is caught and
				// becomes the license error state.
				IDriverManager driverManager = new DriverManager(SsiPositionSource.IsvDetails, ApplicationContext);
				NativeDependencyLoader.Instance.LibDir = ApplicationContext.ApplicationInfo.NativeLibraryDir;
				driverManager.RegisterDriverAssembly(System.Reflection.Assembly.Load("Brimeto.Ssi.Driver.CarpoBased.Driver.RSeries.Android"));
				SsiPositionSource.Initialize(driverManager);
			}
			catch (Exception ex)
			{
				SsiPositionSource.LicenseError = true;
				SsiPositionSource.LicenseErrorString = ex.Message;
				Log.Instance.Error("Exception occurred when initializing SsiPositionSource", ex);
			}
		}

		private void OnUnhandledException(object sender, RaiseThrowableEventArgs e)
		{
			Exception ex = e.Exception;
            // Only the exception itself and its direct inner exception are checked, e.g. a wrapper
            // around an OutOfMemoryException logs the out-of-memory message, while deeper nesting
            // logs the generic one.
            OutOfMemoryException outOfMemory = ex as OutOfMemoryException;
            if (outOfMemory == null && ex.InnerException != null)
            {
                outOfMemory = ex.InnerException as OutOfMemoryException;
            }

            if (outOfMemory != null)
            {
                Log.Instance.Fatal("An out-of-memory error occurred and the application was closed", ex);
            }
            else
            {
                Log.Instance.Fatal("A critical error occurred and the application was closed", ex);
            }
        }

        private string SystemInfo2JSON
        {
            get
            {
                // The outer braces are joined on outside string.Format so that the format string
                // needs no escaped braces; the six values are inserted exactly as given.
                string s = "{" + string.Format("\"platform\": \"android\",\"vendor\": \"{0}\",\"model\": \"{1}\",\"variant\": \"{2}\",\"osversion\": \"{3}\",\"uniqueid\": \"{4}\",\"appversion\": \"{5}\"", Android.OS.Build.Brand, Android.OS.Build.Model, Android.OS.Build.VERSION.Incremental, Android.OS.Build.VERSION.Release, Android.OS.Build.Serial, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + "}";
                return s;
            }
        }
    }
}
