using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Platform;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
	/// <summary>
	/// Locale, orientation and layout changes are handled without restarting the activity, and the
	/// screen stays in portrait.
	/// </summary>
	[Activity (Icon = "@drawable/AppIcon", Theme = "@android:style/Theme.Holo.Light.NoActionBar",
	           ConfigurationChanges = (ConfigChanges.Locale |
		ConfigChanges.Orientation |
		ConfigChanges.ScreenSize |
		ConfigChanges.LayoutDirection),
	           ScreenOrientation = ScreenOrientation.Portrait)]
	public class TutorialView : ActivityBaseEx<TutorialViewModel>
	{
		private const string TutorialFragmentTag = "tutorialViewFragment";

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			Title = TerraFlexStrings.Tutorial;

			//Launch the tutorial fragment. It is not a ViewModel fragment so we can't just
			//instantiate it as part of the view
			//Look for our own instance of the fragment and if it's not found, create it
			var tutorialFragment = FragmentManager.FindFragmentByTag (TutorialFragmentTag) as TutorialViewFragment;
			// After a restart the fragment manager restores the tagged fragment itself; adding
			// another here would stack a second tutorial over the first.
			if (tutorialFragment == null)
			{
				//not found so create the fragment
				tutorialFragment = new TutorialViewFragment ();

				//Associate the fragment with the components of the view containing it
				//It will then be shown in the view hierarchy of the view containing it
				var fragmentTransaction = FragmentManager.BeginTransaction ();
				// Android.Resource.Id.Content is the activity's root content view, so the fragment
				// fills the window without a layout of its own.
				fragmentTransaction.Add (Android.Resource.Id.Content, tutorialFragment, TutorialFragmentTag);
				fragmentTransaction.Commit ();
			} 
		}

		/// <summary>
		/// Looks the fragment up by tag each time, so it returns null until the add transaction has
		/// run.
		/// </summary>
		TutorialViewFragment Fragment
		{
			get { return  FragmentManager.FindFragmentByTag (TutorialFragmentTag) as TutorialViewFragment; }
		}
	}
}
