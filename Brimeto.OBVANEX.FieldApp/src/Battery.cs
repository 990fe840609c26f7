/*
 * Draws a horizontal battery gauge whose fill width and colour follow a percentage. PowerPercent
 * stores the level, picks the fill colour and requests a redraw. OnSizeChanged recomputes the body
 * and terminal rectangles from the view's current size. OnDraw first paints both rectangles grey,
 * then paints a fill over the body in proportion to the level.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Brimeto.OBVANEX.FieldApp
{
    public class Battery : View
    {
        /// <summary>
        /// Only the upper end is limited: values above 100 become 100, and lower values, negatives
        /// included, are kept as given.
        /// </summary>
        private int _percent;

        private readonly Paint _backgroundPaint = new Paint();

        private readonly Paint _foregroundPaint = new Paint();

        /// <summary>
        /// Light grey used for the empty body and the terminal nub.
        /// </summary>
        private Color _backgroundColor = new Color(190, 190, 190);

        private float[] _hsv = new float[0];

        private RectF _innerRect = new RectF();

        private RectF _outerRect = new RectF();

        public Battery(Context context) : base(context)
        {
            SetupPaints();
        }

        public Battery(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetupPaints();
        }

        public Battery(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            SetupPaints();
        }

        public int PowerPercent
        {
            get { return _percent; }
            set
            {
                _percent = value;
                if (_percent > 100)
                {
                    _percent = 100;
                }
                // The colour is picked before Invalidate, so the next OnDraw already uses the new
                // colour.
                UpdateColor();

                // Force a redraw
                Invalidate();
            }
        }

        protected override void OnSizeChanged(int width, int height, int oldWidth, int oldHeight)
        {
            base.OnSizeChanged(width, height, oldWidth, oldHeight);

            // Account for padding
            SetupBounds();

            // Force a re-draw
            Invalidate();
        }

        public void SetupPaints()
        {
            _foregroundPaint.AntiAlias = true;
            _foregroundPaint.SetStyle(Paint.Style.Fill);
            // Until PowerPercent is first set, the fill uses the "satisfied" colour even though
            // the level starts at 0.
            _foregroundPaint.Color = Context.Resources.GetColor(Resource.Color.StatusSatisfied);

            _backgroundPaint.Color = _backgroundColor;
            _backgroundPaint.AntiAlias = true;
            _backgroundPaint.SetStyle(Paint.Style.Fill);
        }

        /// <summary>
        /// Setup values that won't change
        /// </summary>
        private void SetupBounds()
        {
            // Example with Height 200 and Width 100: height 170, top 30 and tick 25.5. The body
            // then runs from y 15 to 170 and x 0 to 90, and the nub runs from y 67 to 118.
            var batterHeight = Height * 0.85f; // Can't use 100%, border is cut off
            var batterTop = Height - batterHeight; // Centering
            var batterTick = batterHeight * 0.15f; // Battery tick

            var batterWidth = Width * 0.9f; // Can't use 100%, border is cut off

            // Outer rectangle
            _outerRect = new RectF(0f, batterTop/2, batterWidth, batterHeight);

            // Inner rectangle
            _innerRect = new RectF(0f, _outerRect.CenterY() - batterTick, Width, _outerRect.CenterY() + batterTick);
        }

        private void UpdateColor()
        {
            // Bands: 0 to 20 gives the low colour, 21 to 50 the "not satisfied" colour, and 51 and
            // above the "satisfied" colour.
            if (_percent < 21)
            {
                _foregroundPaint.Color = Context.Resources.GetColor(Resource.Color.StatusBatteryLevelLowColor);
            }
            else if (_percent < 51)
            {
                _foregroundPaint.Color = Context.Resources.GetColor(Resource.Color.StatusNotSatisfied); 
            }
            else
            {
                _foregroundPaint.Color = Context.Resources.GetColor(Resource.Color.StatusSatisfied);
            }
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Draw background
            canvas.DrawRect(_innerRect, _backgroundPaint);
            canvas.DrawRect(_outerRect, _backgroundPaint);

            // Draw foreground
            var powerLevelSize = (_outerRect.Width()/100f)*PowerPercent;
            if (powerLevelSize > _outerRect.Width())
            {
                powerLevelSize = _outerRect.Width();
            }

            // The fill starts at x 0 and shares the body's top and bottom, so it grows from the
            // left edge.
            var innerRect = new RectF(0, _outerRect.Top,powerLevelSize, _outerRect.Bottom);
            canvas.DrawRect(innerRect, _foregroundPaint);
        }
    }
}
