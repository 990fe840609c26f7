using System;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Brimeto.MGISSDK.Positions;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Common.StressTest;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Resources;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using CheckboxElement = Brimeto.OBVANEX.Dialog.Droid.CheckboxElement;
using Element = Brimeto.OBVANEX.Dialog.Droid.Element;
using ElementValueChangedEventArgs = Brimeto.OBVANEX.Dialog.Common.ElementValueChangedEventArgs;
using StringElement = Brimeto.OBVANEX.Dialog.Droid.StringElement;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
    /// The settings fragment.
	/// </summary>
	public class SettingsViewFragment : DialogListFragmentEx<SettingsViewModel>
	{
		private readonly ApplicationController _applicationController = ApplicationController.Instance;
		/// <summary>
		/// Captured at construction; replaced when the controller reports a new position source so
		/// the connection handler follows the current source.
		/// </summary>
		private IPositionSource _positionSource = ApplicationController.Instance.PositionSource;

		private bool _sendToWeb = false;
		private StringElement _receiverElement;

		/// <summary>
		/// Called when the settings view is created.
		/// </summary>
		/// <param name="savedInstanceState">Saved instance state, unused.</param>
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			// Both subscriptions are undone in OnDestroy; they must stay paired.
			_positionSource.ConnectionStateChanged += OnConnectionStateChanged;
			_applicationController.PositionSourceChanged += applicationController_PositionSourceChanged;

			// Inserted at index 0 so the receiver choice is the first row, ahead of the view
			// model's own elements.
			_receiverElement = new StringElement(TerraFlexStrings.LocationService, ReceiverName, receiverElement_Click);
            ViewModel.Elements.Insert(0, _receiverElement);

            ButtonElement sendLog = new ButtonElement(TerraFlexStrings.SendLogFile, (sender, e) => { OnSendLogFile(); });
            // The elements are appended to the view model's list, so they must be added before
            // AddElements below to appear.
            ViewModel.Elements.Add(sendLog);

            // Debug-only generators; they are not added at all unless debug options are enabled.
            if (SettingsManager.Instance.DebugOptionsEnabled)
			{
				ButtonElement jobCreate;
				jobCreate = new ButtonElement("Create Tasks (0-50 forms added.)", (sender, e) =>
				{
					OnCreateJobs();
				});

				ButtonElement formCreate;
				formCreate = new ButtonElement("Create Forms (take pictures first to test thumbnail)", (sender, e) =>
				{
					OnCreateForms();
				});

				CheckboxElement sendToWeb = new CheckboxElement("Auto gen tasks/forms sent to web.", false);
				// BooleanValue is nullable; null counts as unchecked.
				sendToWeb.CheckChanged += delegate { _sendToWeb = (sendToWeb.BooleanValue != null && (bool)sendToWeb.BooleanValue); };

				ViewModel.Elements.Add(sendToWeb);
				ViewModel.Elements.Add(jobCreate);
				ViewModel.Elements.Add(formCreate);

				ButtonElement testingScreen;
				testingScreen = new ButtonElement("Developer Testing", (sender, e) =>
				{
					OnDeveloperTests();
				});
				ViewModel.Elements.Add(testingScreen);
			}

			// Runs last so every inserted and appended element is shown.
			AddElements(ViewModel.Elements);
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
			_positionSource.ConnectionStateChanged -= OnConnectionStateChanged;
			_applicationController.PositionSourceChanged -= applicationController_PositionSourceChanged;
			// Cleared after unsubscribing; UpdateReceiverName checks for null.
			_positionSource = null;
		}

		/// <summary>
		/// Called when the view loses focus.
		/// </summary>
		public override void OnPause()
		{
			base.OnPause();
		}

		/// <summary>
		/// Called when the view regains focus.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			// Refreshed on resume because the antenna settings screen may have changed values
			// while this screen was paused.
			ViewModel.UpdateAntennaSettingsElement();
			ViewModel.SetMobileConfigurationSelectionElementVisiblity();
			ViewModel.SetAuthenticationGroupVisibility();
		}

		/// <summary>
		/// Saves settings.
		/// </summary>
		public void Save()
		{
			// The focused entry is committed first, otherwise its last edit would not reach the
			// view model before saving.
			SaveFocusedEntryElement();
			ViewModel.Save();
		}

		/// <summary>
		/// Called when the application controller changes position source, so we can
		/// handle connection state change events from it.
		/// </summary>
		/// <param name="sender">Event sender, the application controller.</param>
		/// <param name="e">Event args, unused.</param>
		private void applicationController_PositionSourceChanged(object sender, EventArgs e)
		{
			// Detach from the old source before switching so it stops updating this fragment.
			_positionSource.ConnectionStateChanged -= OnConnectionStateChanged;
			_positionSource = _applicationController.PositionSource;
			_positionSource.ConnectionStateChanged += OnConnectionStateChanged;
		}

		/// <summary>
		/// Called when the position source changes connection state, so we can
		/// update the GPS settings.
		/// </summary>
		/// <param name="connectionState"></param>
		private void OnConnectionStateChanged(ConnectionState connectionState)
		{
			// The element is refreshed on every state change, and Failed also shows a short toast.
			_receiverElement.Value = ReceiverName;
			UpdateReceiverName();

			if (connectionState == ConnectionState.Failed)
			{
				Toast.MakeText(View.Context, TerraFlexStrings.ConnectionFailed, ToastLength.Short).Show();
			}
		}

		/// <summary>
		/// Called when the receiver element is clicked.
		/// </summary>
		/// <param name="sender">Event sender, the receiver element.</param>
		/// <param name="e">Event args, unused.</param>
		private void receiverElement_Click(object sender, EventArgs e)
		{
			SelectReceiver();
		}

		/// <summary>
		/// Selects a position receiver and connect to it.
		/// </summary>
		private void SelectReceiver()
		{
			BluetoothAdapter bluetootAdapter = BluetoothAdapter.DefaultAdapter;
            // With Bluetooth on, the receiver list is shown; with it off, the internal location
            // service is offered only when no source is connected.
            if (bluetootAdapter.IsEnabled)
			{
				if (SsiPositionSource.LicenseError)
				{
					// A licence error recorded at startup still allows the list to be opened after
					// the user confirms.
					AlertService.Confirm("Ssi Licence", SsiPositionSource.LicenseErrorString + " Continue? ", (bool response) =>
					{
						if (response)
						{
							ViewNavigator.ShowReceiverList();
						}
					});
					return;
				}
				ViewNavigator.ShowReceiverList();
			}
			else  if (!ApplicationController.Instance.PositionSource.IsConnected)
			{
                //asking user whether to switch to device location even if bluetooth is not enabled
                AlertService.Confirm(TerraFlexStrings.BluetoothDisabled,
                    TerraFlexStrings.UseInternalLocationService,
                    (bool response) =>
                    {
                        if (response)
                        {
                            IPositionSourceSelector factory = Services.Get<IPositionSourceSelector>();
                            factory.SelectInternalPositionSource();
                            _receiverElement.Value = SettingsManager.InternalReceiverDisplayName;
                        }
                    });
            }
			else
			{
				// Reached when Bluetooth is off but a source is still connected.
				AlertService.Show(TerraFlexStrings.FailedToConnect, TerraFlexStrings.PleaseEnableBluetooth);
			}
		}

		/// <summary>
		/// Gets the display name of the current position receiver.
		/// </summary>
		private string ReceiverName
		{
			get
			{
				IPositionSourceSelector selector = Services.Get<IPositionSourceSelector>();
				// The internal source takes precedence over any stored receiver name.
				if (selector.IsUsingInternal)
				{
					return SettingsManager.InternalReceiverDisplayName;
				}
				if (ApplicationController.Instance.PositionSource.IsConnected)
				{
					return SettingsManager.Instance.PositionSourceName;
				}
				// A stored name is shown only while a source is connected.
				return TerraFlexStrings.None;
			}
		}

        #region Dev Screen Functions
		private void OnCreateForms()
		{
			// The labels must stay in step with the values array in CreateForms, which is indexed
			// by the chosen position.
			string[] items = { "1", "50", "100", "500" };
			AlertDialog.Builder builder = Utility.CreateAlertDialogBuilder(Activity);
			builder.SetTitle("Create Forms");
			builder.SetSingleChoiceItems(items, 0, CreateFormsList);
			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(true);
			alert.Show();
        }

        private void OnCreateJobs()
		{
			// Must match the values array in CreateJobs; choice index 2 maps to 10 tasks.
			string[] items = { "1", "5", "10" };
			AlertDialog.Builder builder = Utility.CreateAlertDialogBuilder(Activity);
            builder.SetTitle("Create Tasks.");
			builder.SetSingleChoiceItems(items, 0, CreateJobsList);
			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(true);
			alert.Show();
		}
		
		private void OnDeveloperTests()
		{
			ViewNavigator.ShowDeveloperTesting();
		}

        #endregion

        private void CreateFormsList(object sender, DialogClickEventArgs args)
		{
			((AlertDialog)sender).Dismiss();
			ProgressThread t = new ProgressThread(Activity, "Creating forms...", CreateForms, ShowTestError);
			// The selected index is passed on, and CreateForms or CreateJobs maps it back to a
			// count.
			t.Start(args.Which);
		}

        private void CreateJobsList(object sender, DialogClickEventArgs args)
		{
			((AlertDialog)sender).Dismiss();
			ProgressThread t = new ProgressThread(Activity, "Creating Tasks...", CreateJobs, ShowTestError);
			t.Start(args.Which);
		}

		private object CreateForms(IProgress progress, params object[] parameters)
		{
			int[] values = { 1, 50, 100, 500 };
            // parameters[0] is the dialog index, e.g. index 1 gives 50 forms.
            return RunTest(() => new FormCreationTest(values[(int)parameters[0]], _sendToWeb));
		}

        private object CreateJobs(IProgress progress, params object[] parameters)
		{
			int[] values = { 1, 5, 10 };
			return RunTest(() => new JobCreation(values[(int)parameters[0]], _sendToWeb));
		}

		/// <summary>
		/// Runs a debug test; its error's message (logged, as Developer Testing does), or null.
		/// </summary>
		private static object RunTest(Action test)
		{
			try
			{
				test();
				return null;
			}
			catch (Exception ex)
			{
				Log.Instance.Error("Developer test failed", ex);
				return ex.Message;
			}
		}

		private void ShowTestError(IProgress progress, object error)
		{
			if (error != null)
			{
				AlertService.Show("Developer test failed", (string)error);
			}
		}

		/// <summary>
		/// Updates the GPS receiver name in the settings window.
		/// </summary>
		public void UpdateReceiverName()
		{
			if (_positionSource != null && _positionSource.IsConnected)
			{
				BranelorPositionSource branelorPositionSource = _positionSource as BranelorPositionSource;
				if (branelorPositionSource != null && branelorPositionSource.Device != null)
				{
					string name = branelorPositionSource.Device.Name;
					// Compared against ReceiverName, so the stored name is only written when it
					// differs.
					if (ReceiverName != name)
					{
						SettingsManager.Instance.PositionSourceName = name;
						_receiverElement.Value = branelorPositionSource.Device.Name;
					}
				}
			}
		}

        /// <summary>
        /// Send the log file via android email
        /// </summary>
        private void OnSendLogFile()
        {
            //We need some extra info about system before sending the logs.
            SystemInfoLogger.LogSystemInfo();

            string logfileName, logfileNameZero;
            // This could be in a service or helper somewhere...
            var logger = Log.Instance as Common.FileLogger;
            // Logging system info first puts it in the copied logs. Either output may be null and
            // is attached only when set.
            logger.CopyLogs("FieldAppDroid.log", out logfileName, out logfileNameZero);

            const string email = "support@fieldapp.example";
            Email writeEmail = new Email(Activity, email, "[Field Inspector]:", "Please add any necessary details:\n");
            if (logfileName != null)
            {
                writeEmail.AddFile(logfileName);
            }
            if (logfileNameZero != null)
            {
                writeEmail.AddFile(logfileNameZero);
            }
            writeEmail.Send();
        }
	}
}
