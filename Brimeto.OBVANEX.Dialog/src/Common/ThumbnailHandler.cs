/*
 * Builds and loads thumbnail bitmaps whose pixel sizes come from fixed dp sizes per thumbnail
 * type, scaled by the display density once in the constructor. CreateThumbnail scales a source
 * bitmap, or decodes a file at the target size and then scales that. It recycles the source,
 * writes the result as JPEG at quality 100 and returns it. Signature thumbnails use Fit scaling
 * and the other types use Crop.
 */
using System.Drawing;

using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Brimeto.OBVANEX.Dialog.Common;

namespace Brimeto.OBVANEX.Dialog.Common
{
	public class ThumbnailHandler : IThumbnailHandler
	{
		private Size _featureListSize;
		private Size _imageElementSize;
		private Size _signatureSize;
		
        public ThumbnailHandler()
		{
        	var metrics = Application.Context.Resources.DisplayMetrics;
			
			int size = ConvertSize(72);
			_featureListSize = new Size(size, size);
			
			size = ConvertSize(60);
			_imageElementSize = new Size(size, size);

			_signatureSize = new Size(ConvertSize(320), ConvertSize(120));
		}

		/// <summary>
		/// Converts dp to pixels, rounding to the nearest pixel: 72 dp at density 1.5 gives 108.5,
		/// truncated to 108 px, and at density 2.0 gives 144 px.
		/// </summary>
		private int ConvertSize(int size)
		{
			var metrics = Application.Context.Resources.DisplayMetrics;
			return (int) ((size * metrics.Density) + 0.5);
		}

		public string FileExtension
		{
			get {return ".jpg";}
		}

		public Size GetSize(ThumbnailType type)
		{
			switch (type)
			{
				case ThumbnailType.FeatureList:
					return _featureListSize;
				case ThumbnailType.ImageElement:
					return _imageElementSize;
				case ThumbnailType.Signature:
					return _signatureSize;
				// An unknown type yields a 0 x 0 size.
				default:
					return new Size(0, 0);
			}
		}

		public Bitmap FromFile(string thumbnailFileName)
		{
			BitmapFactory.Options options = new BitmapFactory.Options();
			options.InPurgeable = true;
			return BitmapFactory.DecodeFile(thumbnailFileName, options);
		}
		
		public Bitmap CreateThumbnail(ThumbnailType type, Bitmap source, string thumbnailFileName)
		{
			Size size = GetSize(type);
			Bitmap thumbnail = null;
			thumbnail = Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.CreateScaledBitmap(source, size.Width, size.Height,
					type == ThumbnailType.Signature ? Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.ScalingLogic.Fit : Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.ScalingLogic.Crop);
			// The source is recycled here, so callers must not use the bitmap they passed in
			// afterwards; in the file overload this is the intermediate decoded bitmap.
			source.Recycle();
			Save(thumbnail, thumbnailFileName);
			
			return thumbnail;
		}
		
		public Bitmap CreateThumbnail(ThumbnailType type, string imageFileName, string thumbnailFileName)
		{
            Size size = GetSize(type);
			Bitmap thumbnail = null;

            thumbnail = Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.DecodeFile(imageFileName, size.Width, size.Height,
                 type == ThumbnailType.Signature ? Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.ScalingLogic.Fit : Brimeto.OBVANEX.Dialog.Droid.BitmapHelper.ScalingLogic.Crop);
			
			// A failed decode returns null without writing any file.
			if (thumbnail == null)
				return null;

			return CreateThumbnail(type, thumbnail, thumbnailFileName);
		}
		
		private void Save(Bitmap thumbnail, string thumbnailFileName)
		{
			// CreateNew throws an IOException if the file already exists, and by then the source
			// bitmap has already been recycled.
			using (var fileStream = new System.IO.FileStream(thumbnailFileName, System.IO.FileMode.CreateNew))
			{
				thumbnail.Compress(Bitmap.CompressFormat.Jpeg, 100, fileStream);
			}
		}
	}
}
