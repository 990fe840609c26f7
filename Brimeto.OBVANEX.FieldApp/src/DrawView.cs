using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The signature pad: each touch stroke is drawn as connected lines. IsDrawn tells whether it
    /// holds a stroke, IsCleared whether Clear was used.
    /// </summary>
    public class DrawView : View
    {
        private const string StrokesKey = "drawViewStrokes";

        private readonly List<List<PointF>> _strokes = new List<List<PointF>>();
        private readonly Paint _paint = new Paint();

        public DrawView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _paint.AntiAlias = true;
            _paint.Color = Color.Black;
            _paint.StrokeWidth = 4;
            _paint.SetStyle(Paint.Style.Stroke);
        }

        public bool IsDrawn
        {
            get { return _strokes.Count > 0; }
        }

        public bool IsCleared { get; private set; }

        public void Clear()
        {
            _strokes.Clear();
            // Stays true after new strokes, so it tells that Clear was used at some point.
            IsCleared = true;
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var point = new PointF(e.GetX(), e.GetY());
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    _strokes.Add(new List<PointF> { point });
                    break;
                case MotionEventActions.Move:
                case MotionEventActions.Up:
                    // A Move or Up without a Down before it starts a stroke, so indexing the last
                    // stroke never meets an empty list.
                    if (_strokes.Count == 0)
                        _strokes.Add(new List<PointF>());
                    _strokes[_strokes.Count - 1].Add(point);
                    break;
                default:
                    // Other actions, such as Cancel, go to the base view and cause no redraw.
                    return base.OnTouchEvent(e);
            }
            Invalidate();
            // Returning true claims the gesture, so the Move and Up events that follow arrive
            // here.
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrawStrokes(canvas);
        }

        /// <summary>
        /// The signature in black on white, the size of the pad.
        /// </summary>
        public Bitmap GetDrawingImage()
        {
            // At least 1×1 pixel, since a bitmap can't have a zero size; before layout this gives
            // a single white pixel.
            var bitmap = Bitmap.CreateBitmap(System.Math.Max(1, Width), System.Math.Max(1, Height), Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);
            DrawStrokes(canvas);
            return bitmap;
        }

        public void SaveInstanceState(Bundle outState)
        {
            // A stroke per line, as x y pairs.
            outState.PutString(StrokesKey, string.Join("\n", _strokes.Select(stroke =>
                string.Join(" ", stroke.Select(p => p.X.ToString(CultureInfo.InvariantCulture) + " " + p.Y.ToString(CultureInfo.InvariantCulture))))));
        }

        /// <summary>
        /// Returns whether a drawing was restored.
        /// </summary>
        public bool RestoreInstanceState(Bundle savedInstanceState)
        {
            var text = savedInstanceState != null ? savedInstanceState.GetString(StrokesKey) : null;
            if (text == null)
                return false;
            _strokes.Clear();
            foreach (var line in text.Split('\n'))
            {
                var values = line.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                var stroke = new List<PointF>();
                // Values are taken in x y pairs; an odd one left at the end is dropped.
                for (int i = 0; i + 1 < values.Length; i += 2)
                    stroke.Add(new PointF(values[i], values[i + 1]));
                _strokes.Add(stroke);
            }
            Invalidate();
            return true;
        }

        private void DrawStrokes(Canvas canvas)
        {
            foreach (var stroke in _strokes)
            {
                // A tap leaves a single point, drawn as a dot as wide as the line.
                if (stroke.Count == 1)
                    canvas.DrawCircle(stroke[0].X, stroke[0].Y, _paint.StrokeWidth / 2, _paint);
                for (int i = 1; i < stroke.Count; i++)
                    canvas.DrawLine(stroke[i - 1].X, stroke[i - 1].Y, stroke[i].X, stroke[i].Y, _paint);
            }
        }
    }
}
