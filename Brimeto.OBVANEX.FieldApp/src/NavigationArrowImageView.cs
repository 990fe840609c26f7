/*
 * Draws a fixed indicator image with a needle image rotated on top of it. Setting ImageRotation
 * triggers a redraw. The two bitmaps are decoded on the first draw and recycled when the view
 * leaves its window, so a later draw decodes them again.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp
{
    public class NavigationArrowImageView : ImageView
    {
        private Bitmap _backgroundBitmap;

        private Bitmap _foregroundBitmap;

        private float _imageRotation;

        public NavigationArrowImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            if (_backgroundBitmap != null)
            {
                _backgroundBitmap.Recycle();
                _backgroundBitmap = null;

                // Both bitmaps are assigned together in OnDraw, so checking the background one is
                // enough to know the foreground exists.
                _foregroundBitmap.Recycle();
                _foregroundBitmap = null;
            }
        }

        public float ImageRotation
        {
            get { return _imageRotation; }
            set
            {
                _imageRotation = value;
                Invalidate();
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            // Decoding is deferred to the first draw, and it repeats after a detach because the
            // detach clears both fields.
            if (_backgroundBitmap == null)
            {
                _backgroundBitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.ic_action_nav_indicator_ancient);
                _foregroundBitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.ic_action_nav_needle_active);
            }

            // Clear, then draw
            canvas.DrawColor(Color.Transparent);
            // Bitmaps are drawn at the view's origin without scaling, so the needle must be the
            // same size as the indicator for the two to line up.
            canvas.DrawBitmap(_backgroundBitmap, 0, 0, null);

            // A rotation of NaN hides the needle and leaves only the indicator.
            if (!float.IsNaN(_imageRotation))
            {
                // Rotate image
                var width = _foregroundBitmap.Width;
                var height = _foregroundBitmap.Height;

                // Rotate image
                using (var tmpImg = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888))
                {
                    // Draw rotated image to temp
                    using (var tmpCanvas = new Canvas(tmpImg))
                    {
                        tmpCanvas.Rotate(_imageRotation, width/2, height/2);
                        tmpCanvas.DrawBitmap(_foregroundBitmap, 0, 0, null);

                        // Draw temp image to main canvas
                        canvas.DrawBitmap(tmpImg, 0, 0, null);
                        // Recycled once its contents are on the main canvas, so the pixel memory
                        // is freed without waiting for Dispose.
                        tmpImg.Recycle();
                    }
                }
            }
        }
    }
}
