/*
 * Portrait screen for location status, built on the generic activity base typed with
 * GnssStatusViewModel. On creation it sets the localized title, loads its layout and enables the
 * action bar's up arrow. Tapping that arrow goes back through the view navigator.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using Brimeto.SsiEngine;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;


namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// The listed configuration changes are handled by the activity itself, so Android does not
	/// recreate it on locale, orientation or screen size changes.
	/// </summary>
	[Activity(Icon = "@drawable/ic_action_back", ScreenOrientation = ScreenOrientation.Portrait,
		ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
	public class GnssStatusView : ActivityBaseEx<GnssStatusViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			Title = TerraFlexStrings.LocationStatus;
			SetContentView(2130903115);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					ViewNavigator.GoBack();
					return true;
			}

			// Every other menu item gets the base handling.
			return base.OnOptionsItemSelected(item);
		}
	}
}
