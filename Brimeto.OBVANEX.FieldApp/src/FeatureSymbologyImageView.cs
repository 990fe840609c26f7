/*
 * Shows the symbology drawable for whatever FeatureImageData is assigned. The setter stores the
 * value and builds the drawable from it through Utility.GetFeatureDrawable, so the image matches
 * the current data.
 */
using Brimeto.OBVANEX.Resources;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.OS;
using Android.Runtime;
using Brimeto.OBVANEX.FieldApp.Common;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Command;
using Data.Field.Feature;
using TerraFlex.Core.Features;
using Data.Common.Feature;
using Data.Field;



namespace Brimeto.OBVANEX.FieldApp
{
    public class FeatureSymbologyImageView : ImageView
    {

        private FeatureImageData _featureImageData;


        public FeatureSymbologyImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FeatureImageData FeatureImageData
        {
            get
            {
                return _featureImageData;
            }
            set
            {
                Android.Graphics.Drawables.Drawable drawable = null;
                _featureImageData = value;

                if (_featureImageData != null) {
                    drawable = Utility.GetFeatureDrawable(_featureImageData);
                }

                // A null value leaves drawable null, which clears any image shown before rather
                // than keeping it.
                SetImageDrawable(drawable);
            }
        }
    }
}
