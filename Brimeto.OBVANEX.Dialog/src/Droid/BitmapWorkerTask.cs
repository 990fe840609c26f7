using Android.Graphics;
using Android.OS;
using Android.Widget;
using System;
using Brimeto.OBVANEX.Dialog.Common;
using Exception = Java.Lang.Exception;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	/// <summary>
	/// Loads a FeatureList thumbnail off the UI thread and posts it to an ImageView, provided that
	/// view still exists.
	/// </summary>
	public class BitmapWorkerTask : AsyncTask
	{
        readonly WeakReference _imageViewReference;

        private readonly int _dimension;

		public string FileName { get; set; }

		public BitmapWorkerTask(ImageView imageView, string fileName, int dimension)
		{
			// Use a WeakReference to ensure the ImageView can be garbage collected
			_imageViewReference = new WeakReference(imageView);
			FileName = fileName;
			_dimension = dimension;
		}


        // Decode image in background.
        protected override Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params)
        {
            // Runs on a background thread. The cache call may read the thumbnail from disk or
            // create it.
            return ThumbnailCache.Instance.GetThumbnail(ThumbnailType.FeatureList, FileName);
        }

        // Once complete, see if ImageView is still around and set bitmap.
        protected override void OnPostExecute(Java.Lang.Object result)
		{
			base.OnPostExecute(result);

			// Runs on the UI thread. When the result is null, the view keeps its current image.
			var bitmap = (Bitmap)result;

			if (_imageViewReference != null && bitmap != null)
			{
				var imageView = (ImageView)_imageViewReference.Target;
			    if (imageView !=null)
			    {
					imageView.SetImageBitmap(bitmap);
				}
			}
		}
	}
}
