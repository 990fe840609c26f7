/*
 * Decodes image files into Android bitmaps, downsampling while decoding and turning them upright
 * from the EXIF orientation tag. FromFile uses a fixed sample size chosen by file size. The
 * CreateScaledBitmap path instead reads the image bounds first, picks a sample size for the target
 * box, decodes and rotates via DecodeFile, then draws the result into a new bitmap sized by the
 * Crop or Fit rules. Intermediate bitmaps are recycled once a copy has been made from them.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Runtime;
using Exception = Java.Lang.Exception;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class BitmapHelper
	{
		public enum ScalingLogic
		{
			Crop,
			Fit
		}

		public static Bitmap FromFile(string fileName)
		{
			if (fileName == null || !System.IO.File.Exists(fileName))
				return null;

			var fileInfo = new System.IO.FileInfo(fileName);

			var options = new BitmapFactory.Options
				{
					InSampleSize = fileInfo.Length < 100 * 1024 ? 1 : 4,
					InPurgeable = true
				};


			Bitmap bitmap = BitmapFactory.DecodeFile(fileName, options);
			if (bitmap == null)
				return null;

			return RotateBitmap(fileName, bitmap);

		    
		}

        public static Bitmap CreateScaledBitmapCrop(string pathname, int dstWidth, int dstHeight)
        {
            return CreateScaledBitmap(pathname, dstWidth, dstHeight, ScalingLogic.Crop);
        }

        public static Bitmap CreateScaledBitmapFit(string pathname, int dstWidth, int dstHeight)
        {
            return CreateScaledBitmap(pathname, dstWidth, dstHeight, ScalingLogic.Fit);
        }
 
        private static Bitmap CreateScaledBitmap(string pathname, int dstWidth, int dstHeight, ScalingLogic scalingLogic)
        {
            Bitmap unscaledBitmap = DecodeFile(pathname, dstWidth, dstHeight, scalingLogic);
            Bitmap scaledBitmap = CreateScaledBitmap(unscaledBitmap, dstWidth, dstHeight, scalingLogic);
            // The scaled bitmap is a separate drawing, so the decoded one can be recycled at once.
            unscaledBitmap.Recycle();
            return scaledBitmap;
        }

	    private static Bitmap RotateBitmap(string fileName, Bitmap bitmap)
		{
			int rotation = GetRotation(fileName);
			// Returns the same instance when no rotation is needed; DecodeFile relies on this to
			// decide whether to recycle.
			if (rotation == 0)
				return bitmap;

			var matrix = new Matrix();
			matrix.PostRotate(rotation);
			return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
		}

		private static int GetRotation(string fileName)
		{
			using(var exif = new ExifInterface(fileName))
			{
				// A missing tag reads as Normal; mirrored and transposed orientations also fall
				// through to 0.
				var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
				switch(orientation)
				{
					case Orientation.Rotate90:
						return 90;
					case Orientation.Rotate180:
						return 180;
					case Orientation.Rotate270:
						return 270;
					default:
						return 0;
				}
			}
		}

		/*
		 * Resize the bitmap from the file to fit in the dst rectangle. Just resize the image as little as possible so
		 * no dimension is smaller than the target.
		 * 
		 */
		public static Bitmap DecodeFile(string pathName, int dstWidth, int dstHeight, ScalingLogic scalingLogic)
		{

			var options = new BitmapFactory.Options();
			// The first pass only fills OutWidth and OutHeight without allocating pixels; the
			// second pass decodes for real.
			options.InJustDecodeBounds = true;
			BitmapFactory.DecodeFile(pathName, options);
			options.InJustDecodeBounds = false;
			options.InPreferQualityOverSpeed = true;
			// The sample size comes from the unrotated dimensions, since rotation happens after
			// decoding.
			options.InSampleSize = CalculateSampleSize(options.OutWidth, options.OutHeight, dstWidth, dstHeight, scalingLogic);
			Bitmap unscaledBitmap = BitmapFactory.DecodeFile(pathName, options);
			if (unscaledBitmap == null)
				return null;

			//now take the bitmap and rotate it if necessary
			Bitmap scaledAndRotatedBitmap = RotateBitmap(pathName, unscaledBitmap);
			if (scaledAndRotatedBitmap != unscaledBitmap)
				unscaledBitmap.Recycle();

			return scaledAndRotatedBitmap;
		}

		private static int CalculateSampleSize(int srcWidth, int srcHeight, int dstWidth, int dstHeight, ScalingLogic scalingLogic)
		{

			// Fit samples by the side that will fill the box: a 4000x3000 source into 400x400 is
			// wider than the box, so 4000/400 = 10.
			if (scalingLogic == ScalingLogic.Fit)
			{
				float srcAspect = (float)srcWidth / (float)srcHeight;
				float dstAspect = (float)dstWidth / (float)dstHeight;

				if (srcAspect > dstAspect)
					return srcWidth / dstWidth;
				return srcHeight / dstHeight;
			}

			// Crop samples by the side that survives the crop: 4000x3000 into 400x400 gives
			// 3000/400 = 7 by integer division, and a source smaller than the target gives 0.
			float srcAspectCrop = (float)srcWidth / (float)srcHeight;
			float dstAspectCrop = (float)dstWidth / (float)dstHeight;

			if (srcAspectCrop > dstAspectCrop)
				return srcHeight / dstHeight;
			return srcWidth / dstWidth;
		}

		/*
		 * Resize the bitmap to fit in the destination rectangle. 
		 * 
		 */
		public static Bitmap CreateScaledBitmap(Bitmap unscaledBitmap, int dstWidth, int dstHeight, BitmapHelper.ScalingLogic scalingLogic)
		{
			Rect srcRect = CalculateSrcRect(unscaledBitmap.Width, unscaledBitmap.Height, dstWidth, dstHeight, scalingLogic);
			Rect dstRect = CalculateDstRect(unscaledBitmap.Width, unscaledBitmap.Height, dstWidth, dstHeight, scalingLogic);
			// The output takes dstRect's size, which for Fit can be shorter than the requested box
			// along one side.
			Bitmap scaledBitmap = Bitmap.CreateBitmap(dstRect.Width(), dstRect.Height(), Bitmap.Config.Argb8888);
			using(var canvas = new Canvas(scaledBitmap))
			{
				// FilterBitmap smooths the scaling.
				canvas.DrawBitmap(unscaledBitmap, srcRect, dstRect, new Paint(PaintFlags.FilterBitmap));
			}
			return scaledBitmap;
		}


		/*
		 * For Crop: Returns the Rectangle of the 'srcImage'-sized image which has the same aspect ratio as the 'dst'-sized
		 * rectangle. For Fit: Returns the whole rectangle.
		 * 
		 */
		private static Rect CalculateSrcRect(int srcWidth, int srcHeight, int dstWidth, int dstHeight, ScalingLogic scalingLogic)
		{
			if (scalingLogic == ScalingLogic.Crop)
			{
				float srcAspect = (float)srcWidth / (float)srcHeight;
				float dstAspect = (float)dstWidth / (float)dstHeight;

				// Wider source: keep the full height and take a centered strip, e.g. 1000x500 into
				// 400x400 gives Rect(250, 0, 750, 500).
				if (srcAspect > dstAspect)
				{
					int srcRectWidth = (int)(srcHeight * dstAspect);
					int srcRectLeft = (srcWidth - srcRectWidth) / 2;
					return new Rect(srcRectLeft, 0, srcRectLeft + srcRectWidth, srcHeight);
				}
				// Taller source: keep the full width and take a centered band.
				int srcRectHeight = (int)(srcWidth / dstAspect);
				int scrRectTop = (srcHeight - srcRectHeight) / 2;
				return new Rect(0, scrRectTop, srcWidth, scrRectTop + srcRectHeight);
			}
			return new Rect(0, 0, srcWidth, srcHeight);
		}

		/*
		 * For Crop: Returns Rectangle in the 'destImage'-sized image the scaled bitmap will be drawn onto. For Fit:
		 * Returns the Rectangle that will be scaled
		 * 
		 */
		private static Rect CalculateDstRect(int srcWidth, int srcHeight, int dstWidth, int dstHeight, ScalingLogic scalingLogic)
		{
			if (scalingLogic == ScalingLogic.Fit)
			{
				float srcAspect = (float)srcWidth / (float)srcHeight;
				float dstAspect = (float)dstWidth / (float)dstHeight;

				// Fit shrinks the other side to keep the source aspect, e.g. 1000x500 into 400x400
				// gives a 400x200 rect.
				if (srcAspect > dstAspect)
					return new Rect(0, 0, dstWidth, (int)(dstWidth / srcAspect));
				return new Rect(0, 0, (int)(dstHeight * srcAspect), dstHeight);
			}
			return new Rect(0, 0, dstWidth, dstHeight);
		}
	}
}
