/*
 * An image view whose IsAnimating property starts or stops its frame animation.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
    public class ScanningAnimationImageView : ImageView
    {
        private bool _isAnimating;

        public ScanningAnimationImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsAnimating
        {
            get { return _isAnimating; }
            set
            {
                _isAnimating = value;
                // The drawable must be an AnimationDrawable. Any other drawable makes the cast
                // yield null, and the following Start or Stop call then fails.
                var animation = Drawable as AnimationDrawable;

                if (_isAnimating)
                    animation.Start();
                else    
                    animation.Stop();
            }
        }
    }
}
