using Android.App;
using Android.OS;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;
using CheckboxElement = Brimeto.OBVANEX.Dialog.Droid.CheckboxElement;
using Element = Brimeto.OBVANEX.Dialog.Droid.Element;
using ElementValueChangedEventArgs = Brimeto.OBVANEX.Dialog.Common.ElementValueChangedEventArgs;
using StringElement = Brimeto.OBVANEX.Dialog.Droid.StringElement;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// The antenna settings fragment, used by the AntennaSettings
	/// Activity.
	/// </summary>
	public class AntennaSettingsViewFragment : DialogListFragmentEx<AntennaSettingsViewModel>
	{
		/// <summary>
		/// Held for the fragment's lifetime; not used by the code shown in this class.
		/// </summary>
		private readonly ApplicationController _applicationController = ApplicationController.Instance;

		/// <summary>
		/// Called when the view is created.
		/// </summary>
		/// <param name="savedInstanceState">Saved instance state, unused.</param>
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);
			AddElements(ViewModel.Elements);
			// This anonymous handler is never removed, so it lives as long as the view model keeps
			// its ElementChanged subscribers.
			ViewModel.ElementChanged += 
				(s, e) => SetElementViewVisibility();
		}

		/// <summary>
		/// Shows a dialog that notifies the user that the entered antenna height is invalid.
		/// </summary>
		/// <param name="errorMessage">The message displayed by the dialog.</param>
		public void ShowInValidAntennaHeightDialog(string errorMessage)
		{
			// Shown as a dialog fragment on the activity's manager under the tag "invalid".
			var builder = AlertDialogFragment.NewInstance()
				.SetTitle(TerraFlexStrings.InvalidAntennaHeightTitle)
				.SetMessage(errorMessage)
				.SetNeutralButton(TerraFlexStrings.Ok);
			builder.Show(Activity.FragmentManager, "invalid");
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();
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
		}

		/// <summary>
		/// Saves settings.
		/// </summary>
		public void Save()
		{
			// Unlike SettingsViewFragment.Save, the focused entry is not committed here;
			// IsOkToClose commits it before this is called.
			ViewModel.Save();
		}
	}
}
