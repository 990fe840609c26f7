using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Brimeto.OBVANEX.Dialog.Droid;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Locale and layout-direction changes are handled in place, so the activity is not recreated
	/// and the fragment reference stays valid.
	/// </summary>
	[Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
	public class AntennaSettingsView : ActivityBaseEx<AntennaSettingsViewModel>
	{
		private AntennaSettingsViewFragment _fragment;

		/// <summary>
		/// Called when the antenna settings view is created.
		/// </summary>
		/// <param name="bundle">Saved instance state, unused.</param>
		protected override void OnCreate(Bundle bundle)
		{
			Log.Instance.Info("AntennaSettingsView created");
			base.OnCreate(bundle);
			Title = TerraFlexStrings.AntennaSettings;
			SetContentView(Resource.Layout.AntennaSettingsView);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			// Looked up after SetContentView because the fragment is declared in that layout;
			// before it the lookup would find nothing.
			_fragment = FragmentManager.FindFragmentById<AntennaSettingsViewFragment>(Resource.Id.Fragment);
		}

		/// <summary>
		/// Called when the antenna settings view loses focus.
		/// The soft keyboard of the focused view is hidden.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			View focus = CurrentFocus;
			if (focus != null)
			{
				// Hiding the keyboard here stops it staying open over the previous screen after
				// navigating away.
				var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
				var imeOptions = HideSoftInputFlags.None;
				inputMethodManager.HideSoftInputFromWindow(focus.WindowToken, imeOptions);
			}
		}

		/// <summary>
		/// Handles selection of the back button.
		/// </summary>
		/// <param name="item">ID of the back button.
		/// </param>
		/// <returns>true if the event has been handled, false otherwise.</returns>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			//Time to go back
			if (id == Android.Resource.Id.Home)
			{
				// Up navigation is refused when the height is invalid; returning false leaves the
				// screen open with the error dialog shown.
				if (IsOkToClose())
				{
					// Saving happens only after validation passes, so an invalid antenna height is
					// never stored.
					_fragment.Save();
					ViewNavigator.GoBack();
					return true;
				}
				return false;
			}
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Checks whether it is valid to close the window,
		/// and displays an error if necessary.
		/// </summary>
		/// <returns>true if it is valid to close, false otherwise.</returns>
		public bool IsOkToClose()
		{
			//Need to save focused entry element here or
			//we can't validate the text properly
			_fragment.SaveFocusedEntryElement();
			// The focused entry must be committed first, otherwise validation would see the value
			// from before the current edit.
			string errorMessage;
			if (!ViewModel.IsValidAntennaHeight(out errorMessage))
			{
				_fragment.ShowInValidAntennaHeightDialog(errorMessage);
				return false;
			}
			return true;
		}

		public override void OnBackPressed()
		{
			// Back is swallowed when validation fails; the activity only closes after a successful
			// save.
			if (IsOkToClose())
			{
				_fragment.Save();
				base.OnBackPressed();
			}
		}
	}
}
