/*
 * Image view whose content is set from encoded image bytes. Assigning ProjectImage recycles the
 * previously decoded bitmap and decodes the new bytes. When the bytes are null or fail to decode,
 * it shows the No_Image drawable.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
namespace Brimeto.OBVANEX.FieldApp
{
    //NOTE - C# class created instead of layout file - see discussion here: http://forums.xamarin.com/discussion/5422/adding-custom-controls-to-your-layout-the-two-approaches

    public class ProjectImageView : ImageView
    {
        #region Fields

        private byte[] _projectImage;
        private Bitmap _bitmap;
        #endregion
        #region Constructor

        public ProjectImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
        #endregion
        #region Properties
        public byte[] ProjectImage
        {
            get
            {
                return _projectImage;
            }
            set
            {
                _projectImage = value;
                // Recycled before decoding, so only one decoded bitmap is held at a time; the old
                // bitmap must not still be displayed anywhere else.
                if (_bitmap != null)
                {
                    _bitmap.Recycle();
                    _bitmap = null;
                }
                if (value != null)
                    _bitmap = BitmapFactory.DecodeByteArray(value, 0, value.Length);

                if (_bitmap != null)
                    SetImageBitmap(_bitmap);
                else
                    SetImageDrawable(Resources.GetDrawable(TerraFlex.Resources.Resource.Drawable.No_Image));
            }
        }

        #endregion
    }
}
