/*
 * Shows a feature type icon built from the assigned FeatureImageData; each assignment replaces the
 * drawable, and null clears it.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Data.Common.Feature;
using Brimeto.OBVANEX.FieldApp;
using Brimeto.OBVANEX.FieldApp.Common;


namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// Image view used for the feature type
    /// </summary>
    public class FeatureTypesImageView : ImageView
    {

        private FeatureImageData _imageData;

        public FeatureTypesImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FeatureImageData ImageData
        {
            get
            {
                return _imageData;
            }
            set
            {
                Drawable drawable = null;

                _imageData = value;

                if (_imageData != null)
                {
                    // Only the geometry type and color are used; the color is converted to an
                    // Android color before the drawable is built.
                    drawable = Utility.GetFeatureDrawable(_imageData.GeometryType, false, Utility.ToAndroidColor(_imageData.Color));
                }

                SetImageDrawable(drawable);
            }
        }
    }
}
