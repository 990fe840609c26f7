using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The app's name and version.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AboutView : CustomActivityBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Title = "About";
            SetContentView(Resource.Layout.AboutView);
            // The assembly version, shown in its four-part form.
            FindViewById<TextView>(Resource.Id.about_version).Text = "Version " + typeof(AboutView).Assembly.GetName().Version;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up arrow enabled in OnCreate goes back through ViewNavigator; other items fall
            // to the base class.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewNavigator.GoBack();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
