/*
 * Displays an image file in a small list view. Assigning ImageFilename drives the loading: an
 * empty name clears the bitmap, and any other name goes to ScheduleBitmapLoad. That method keeps a
 * load already running for the same file, cancels one for a different file, then shows a cached
 * thumbnail at once or starts a BitmapWorkerTask. The pending task is not kept in a field; it is
 * found again through the AsyncDrawable placed on the view.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Brimeto.OBVANEX.Dialog.Common;
using Brimeto.OBVANEX.Dialog.Droid;


namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// ImageView used to show photos and symbology
    /// </summary>
    public class FeatureListImageView : ImageView
    {

        private string _imageFilename;


        public FeatureListImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FeatureListImageView(Context context) : base(context)
        {
        }


        public string ImageFilename
        {
            get
            {
                return _imageFilename;
            }
            set
            {
                _imageFilename = value;
                if (string.IsNullOrEmpty(_imageFilename))
                {
                    SetImageBitmap(null);
                }
                else
                {
                    ScheduleBitmapLoad(_imageFilename);
                }
            }
        }


        private void ScheduleBitmapLoad(string imageFileName)
        {

            // A non-null task means an earlier load is still attached to this view's drawable.
            var bitmapWorkerTask = GetBitmapWorkerTask();

            if (bitmapWorkerTask != null)
            {
                var fileName = bitmapWorkerTask.FileName;
                // For a different file the old result is no longer wanted, so that load is
                // cancelled before a new one starts; for the same file the existing load is kept.
                if (imageFileName != fileName)
                {
                    // Cancel previous task
                    bitmapWorkerTask.Cancel(true);
                }
                else
                {
                    // Already being loaded
                    return;
                }
            }

            if (imageFileName == null)
            {
                // No filename specified
                return;
            }

            // Check thumbnail cache
            if (ThumbnailCache.Instance.ThumbnailExists(ThumbnailType.FeatureList, imageFileName))
            {
                // Get thumbnail file from thumbnail cache
                SetImageBitmap(ThumbnailCache.Instance.GetThumbnail(ThumbnailType.FeatureList, imageFileName));
                return;
            }

            int dimension = ImageDimension();
            bitmapWorkerTask = new BitmapWorkerTask(this, imageFileName, dimension);

            // The AsyncDrawable holds the task and is set before Execute, so a later assignment
            // can find and cancel the task through GetBitmapWorkerTask.
            AsyncDrawable asyncDrawable = new AsyncDrawable(Android.App.Application.Context.Resources, bitmapWorkerTask);
            SetImageDrawable(asyncDrawable);
            bitmapWorkerTask.Execute();

        }

        /// <summary>
        /// Get the worked task (if any) assigned to this 
        /// </summary>
        /// <returns></returns>
        private BitmapWorkerTask GetBitmapWorkerTask()
        {
            AsyncDrawable asyncDrawable = Drawable as AsyncDrawable;

            if (asyncDrawable != null)
            {
                return asyncDrawable.GetBitmapWorkerTask();
            }

            return null;
        }

        /// <summary>
        /// Get dimension of small image view
        /// </summary>
        /// <returns></returns>
        private static int ImageDimension()
        {
            var displayMettrics = Android.App.Application.Context.Resources.DisplayMetrics;
            // Converts 60 density-independent units to pixels, rounded to nearest: density 1.5
            // gives 90 + 0.5 = 90.5, truncated to 90.
            return (int)((60 * displayMettrics.Density) + 0.5);
        }
    }
}
