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
	/// Orientation and size changes are handled in place, so the activity and its fragment are not
	/// recreated.
	/// </summary>
	[Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class SettingsView : ActivityBaseEx<SettingsViewModel>
	{
		private SettingsViewFragment _fragment;

		/// <summary>
		/// Called when the settings view is created.
		/// </summary>
		/// <param name="bundle">Saved instance state, unused.</param>
		protected override void OnCreate(Bundle bundle)
		{
			Log.Instance.Info("SettingsView created");
			base.OnCreate(bundle);
			Title = TerraFlexStrings.Settings;
			SetContentView(Resource.Layout.SettingsView);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			// Found after SetContentView because the fragment is declared in the layout.
			_fragment = FragmentManager.FindFragmentById<SettingsViewFragment>(Resource.Id.Fragment);
		}

		/// <summary>
		/// Called when the settings view loses focus.
		/// The soft keyboard of the focused view is hidden.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			View focus = CurrentFocus;
			if (focus != null)
			{
				var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
				var imeOptions = HideSoftInputFlags.None;
				inputMethodManager.HideSoftInputFromWindow(focus.WindowToken, imeOptions);
			}
		}

		/// <summary>
		/// Handles selection of the back button.
		/// </summary>
		/// <param name="item">ID of the back button.</param>
		/// <returns>true if the event has been handled, false otherwise.</returns>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Android.Resource.Id.Home)
			{
				// Unlike the antenna settings screen, there is no validation here; settings are
				// always saved before going back.
				_fragment.Save();
				ViewNavigator.GoBack();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		public override void OnBackPressed()
		{
			// Saved before base.OnBackPressed so the values are stored before the activity
			// finishes.
			_fragment.Save();
			base.OnBackPressed();
		}
	}
}
