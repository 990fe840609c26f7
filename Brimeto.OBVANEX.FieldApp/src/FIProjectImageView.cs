/*
 * Shows a project picture supplied as encoded image bytes, or a packaged fallback drawable when no
 * picture is given. Each assignment discards the previously decoded bitmap before decoding the new
 * one.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

namespace Brimeto.OBVANEX.FieldApp
{
	public class FIProjectImageView : ImageView
	{
		public FIProjectImageView(Context context, IAttributeSet attrs)
			 : base(context, attrs)
		{ }

		private Bitmap _projectImage = null;

		public byte[] ProjectImage
		{
			get
			{
				return null;
			}
			set
			{
				// Recycling first frees the old bitmap's pixel memory even when the new value is
				// null.
				if (_projectImage != null)
				{
					_projectImage.Recycle();
					_projectImage = null;
				}

				if (value != null)
				{
					_projectImage = BitmapFactory.DecodeByteArray(value, 0, value.Length);
				}

				// DecodeByteArray returns null for bytes it cannot decode, so that case also ends
				// at the fallback drawable.
				if (_projectImage != null)
				{
					SetImageBitmap(_projectImage);
					return;
				}

				int projectCircleID = 2130837605;
				Android.Graphics.Drawables.BitmapDrawable defaultDrawable = (Android.Graphics.Drawables.BitmapDrawable)this.Resources.GetDrawable(projectCircleID);
				SetImageDrawable(defaultDrawable);

			}
		}
	}
}
