/*
 * Draws a circular progress indicator: a full ring in one paint and, over it, an arc in another
 * that starts at the top and sweeps clockwise by the progress angle. SetupBounds derives the sizes
 * whenever the view size changes, so the ring and stroke width scale with the view's width. Every
 * Progress change calls Invalidate, so OnDraw repaints. Colors come from two styled attributes
 * when the view is inflated from XML, or from fixed defaults otherwise. TestColors instead steps
 * through a built-in palette shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
namespace Brimeto.OBVANEX.FieldApp
{
    public class ProgressWheel : View
    {
        /// <summary>
        /// Shared by every ProgressWheel instance, so TestColors calls on any instance advance the
        /// same palette position.
        /// </summary>
        private static int _index = 0;

        private readonly Paint _circlePaint = new Paint();
        private readonly Paint _progressPaint = new Paint();
        /// <summary>
        /// Sweep angle in degrees, not a percentage.
        /// </summary>
        private int _progress;
        private Color _circleColor = new Color(180, 180, 180);
        private Color _progressColor = new Color(100, 160, 50);
        private RectF _circleBounds = new RectF();

        public int Progress
        {
            get { return _progress; }
            // The incoming value is a percentage scaled to degrees by 3.6, so 25 becomes 90 and
            // 100 becomes 360.
            set
            {
                if (_progress > 360)
                    _progress = 0;
                else
                    _progress = (int)(value * 3.6);

                Invalidate();
            }
        }

        public ProgressWheel(Context context)
            : base(context)
        {
            SetupPaints();
        }

        public ProgressWheel(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // Index 0 of the styleable is read as the ring color and index 1 as the arc color; an
            // attribute that is absent keeps the field's default.
            var a = context.ObtainStyledAttributes(attrs, TerraFlex.Resources.Resource.Styleable.ProgressWheel);

            _circleColor = a.GetColor(0, (int)_circleColor);
            _progressColor = a.GetColor(1, (int)_progressColor);

            SetupPaints();
        }

        public ProgressWheel(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            SetupPaints();
        }

        protected override void OnSizeChanged(
            int width, int height, int oldWidth, int oldHeight)
        {
            base.OnSizeChanged(width, height, oldWidth, oldHeight);

            SetupBounds();

            Invalidate();
        }

        /// <summary>
        /// Copies the color fields into the paints, so it must run after those fields are final.
        /// Both paints are strokes, so only the outline of the oval is drawn.
        /// </summary>
        public void SetupPaints()
        {
            _circlePaint.Color = _circleColor;
            _circlePaint.AntiAlias = true;
            _circlePaint.SetStyle(Paint.Style.Stroke);

            _progressPaint.Color = _progressColor;
            _progressPaint.AntiAlias = true;
            _progressPaint.SetStyle(Paint.Style.Stroke);
        }

        /// <summary>
        /// Each call takes the next two palette entries, one for the ring and one for the arc, and
        /// wraps to the start when fewer than two remain; with 20 entries the eleventh call starts
        /// over at 0. The paint changes show on the next draw, since this method calls no
        /// Invalidate.
        /// </summary>
        public void TestColors()
        {
            var colors = new List<string>();
            colors.Add("#FFBE3C00");
            colors.Add("#FFFF5000");
            colors.Add("#FFFF5000");
            colors.Add("#FFBE3C00");

            colors.Add("#FF1E6EAA");
            colors.Add("#FF00D2FF");
            colors.Add("#FF00D2FF");
            colors.Add("#FF1E6EAA");

            colors.Add("#FF64A032");
            colors.Add("#FFB4FF00");
            colors.Add("#FFB4FF00");
            colors.Add("#FF64A032");

            colors.Add("#FF3C3C82");
            colors.Add("#FF6464FF");
            colors.Add("#FF6464FF");
            colors.Add("#FF3C3C82");

            colors.Add("#FF646464");
            colors.Add("#FFDCDCDC");
            colors.Add("#FFDCDCDC");
            colors.Add("#FF646464");

            var colorObjects = new List<Color>();
            foreach (var color in colors)
            {
                // Strips the leading #FF and parses the rest as hexadecimal.
                var parsed = int.Parse(color.Replace("#FF", ""), NumberStyles.HexNumber);
                var obj = new Color(parsed);
                colorObjects.Add(obj);
            }

            if ((_index + 2) > colorObjects.Count)
                _index = 0;

            _circlePaint.Color = colorObjects[_index++];
            _circlePaint.AntiAlias = true;
            _circlePaint.SetStyle(Paint.Style.Stroke);

            _progressPaint.Color = colorObjects[_index++];
            _progressPaint.AntiAlias = true;
            _progressPaint.SetStyle(Paint.Style.Stroke);

        }

        /// <summary>
        /// Worked example for a 240-pixel-wide view: padding is 20, so the box spans 20 to 220 and
        /// is 200 wide; the stroke width is 50 and the half-stroke 25. Insetting the box by the
        /// half-stroke, to 45..195, keeps the stroke, which is centred on the path, inside the
        /// padded area.
        /// </summary>
        private void SetupBounds()
        {
            var padding = (int)((Width / 12.0) + .5);

            var circleBounds = new RectF(
                padding,
                padding,
                Width - padding,
                Height - padding);

            var circleDiameter = circleBounds.Width();

            var strokeWidth = (int)((circleDiameter / 4.0) + .5);
            var radius = (int)((strokeWidth * .5) + .5);

            _circleBounds = new RectF(
                circleBounds.Left + radius,
                circleBounds.Top + radius,
                circleBounds.Right - radius,
                circleBounds.Bottom - radius);

            _circlePaint.StrokeWidth = strokeWidth;
            _progressPaint.StrokeWidth = strokeWidth;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            canvas.DrawOval(_circleBounds, _circlePaint);

            // -90 degrees starts the arc at twelve o'clock, and a positive sweep runs clockwise.
            canvas.DrawArc(_circleBounds, -90, _progress, false, _progressPaint);
        }
    }
}
