/*
 * Shows one image under a caption for review. Callers build the launch intent with CreateIntent,
 * and OnCreate reads the caption and filename back from its extras and hosts the review fragment.
 * OnResult returns a "replaced" flag to the caller, and ImageReviewResult reads that flag from the
 * result intent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;

using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp
{

    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so a locale, size or
    /// layout-direction change does not recreate it.
    /// </summary>
    [Activity(Icon="@drawable/ic_action_back",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class ImageReviewView : AppCompatActivity, IImageReviewActivity
    {
        /// <summary>
        /// The extra keys written here must match those read in OnCreate. The application context
        /// lets the intent be built without an activity at hand.
        /// </summary>
        public static Intent CreateIntent(string caption, string filename)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(ImageReviewView));
            intent.PutExtra("caption", caption);
            intent.PutExtra("filename", filename);

            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Log.Instance.Info("ImageReviewView created");
            base.OnCreate(savedInstanceState);

            string caption = this.Intent.GetStringExtra("caption");
            string filename = this.Intent.GetStringExtra("filename");

            this.Title = caption;

            // Checking the tag first stops a restored fragment from being added again.
            var imageReviewFragment = FragmentManager.FindFragmentByTag("imageReviewFragment");
            if (imageReviewFragment == null)
            {
                imageReviewFragment = ImageReviewFragment.NewInstance(filename);

                var ft = FragmentManager.BeginTransaction();
                ft.Add(Android.Resource.Id.Content, imageReviewFragment, "imageReviewFragment");
                ft.Commit();
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            switch (id)
            {
                // Up finishes without calling SetResult, so the caller gets a canceled result with
                // no "replaced" extra.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        #region IImageReviewActivity Members

        /// <summary>
        /// Sets Result.Ok with the flag under the "replaced" key, which FromIntent reads, and then
        /// closes the activity.
        /// </summary>
        public void OnResult(bool replaced)
        {
            Intent replacedIntent = new Intent();
            replacedIntent.PutExtra("replaced", replaced);

            this.SetResult(Result.Ok, replacedIntent);

            this.Finish();
        }

        #endregion
    }


    public class ImageReviewResult
    {
        /// <summary>
        /// A result intent without the "replaced" extra reads as Replaced = false.
        /// </summary>
        public static ImageReviewResult FromIntent(Intent intent)
        {
            ImageReviewResult aObj = new ImageReviewResult()
            {                
                Replaced = intent.GetBooleanExtra("replaced", false),
            };

            return aObj;
        }

        public bool Replaced { get; set; }
    }

}
