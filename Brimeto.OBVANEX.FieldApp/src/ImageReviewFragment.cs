/*
 * Shows one image file with Replace and Remove buttons, whose clicks report true or false to the
 * hosting activity through IImageReviewActivity. NewInstance stores the file name in the fragment
 * arguments, and OnActivityCreated reads it back once the view exists and decodes it into a
 * bitmap. The bitmap is held in a field until OnDestroy recycles it.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
	public class ImageReviewFragment : Fragment
	{
		BitmapDrawable _imagedrawable;

		public static ImageReviewFragment NewInstance (string filename)
		{
			var fragment = new ImageReviewFragment { Arguments = new Bundle () };

			// A null filename leaves the arguments empty, so OnActivityCreated loads no image and
			// the view stays blank.
			if (filename != null)
				fragment.Arguments.PutString ("fileName", filename);

			return fragment;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			Brimeto.MGISSDK.Utilities.Log.Instance.Info ("ImageReviewView created");

			View view = inflater.Inflate (Resource.Layout.FragmentImageReview, container, false);
			// ImageReviewYes is the Replace choice and ImageReviewNo the Remove choice;
			// OnActivityCreated maps them to OnResult true and false.
			TextView yesPart =
				view.FindViewById<Button> (Resource.Id.ImageReviewYes);
			yesPart.Text = Brimeto.OBVANEX.Resources.TerraFlexStrings.Replace;
			TextView noPart =
				view.FindViewById<Button> (Resource.Id.ImageReviewNo);
			noPart.Text = Brimeto.OBVANEX.Resources.TerraFlexStrings.Remove;
			return view;
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);

			var imgview = View.FindViewById<ImageView> (Resource.Id.ImageReviewImg);
			var yesButton = View.FindViewById<Button> (Resource.Id.ImageReviewYes);
			var noButton = View.FindViewById<Button> (Resource.Id.ImageReviewNo);

			// The hosting activity must implement IImageReviewActivity; otherwise the cast yields
			// null and the click throws.
			yesButton.Click += delegate
			{
				(Activity as IImageReviewActivity).OnResult (true);
			};

			noButton.Click += delegate
			{
				(Activity as IImageReviewActivity).OnResult (false);
			};

			if (Arguments != null)
			{
				var filename = Arguments.GetString ("fileName");

				if (filename != null)
				{
					// Kept in a field so OnDestroy can recycle the bitmap's native memory when the
					// fragment goes away.
					_imagedrawable = new BitmapDrawable (Resources, Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.FromFile (filename));
					imgview.SetImageDrawable (_imagedrawable);
				}
			}
		}

		public override void OnDestroy ()
		{
			Brimeto.MGISSDK.Utilities.Log.Instance.Info ("ImageReviewView destroyed");

			if (_imagedrawable != null)
			{
				if (_imagedrawable.Bitmap != null)
				{
					_imagedrawable.Bitmap.Recycle ();
				}

				// Clearing the field stops a second pass from recycling the same bitmap again.
				_imagedrawable = null;
			}

			base.OnDestroy ();
		}
	}
}
