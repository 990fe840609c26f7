using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Brimeto.MGISSDK.Geometries;
using Data.Common.Feature;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Helpers for dialogs and screen units.
    /// </summary>
    public static class Utility
    {
        public static AlertDialog.Builder CreateAlertDialogBuilder(Activity activity)
        {
            return new AlertDialog.Builder(activity, Resource.Style.MyAlertDialogStyle);
        }

        public static int ConvertDpToPixels(int dp)
        {
            // Adding 0.5 rounds to the nearest pixel for values of zero or more: 15 dp at density
            // 1.5 gives 22.5 + 0.5, so 23.
            return (int)(dp * Density + 0.5f);
        }

        public static int ConvertPixelsToDp(int pixels)
        {
            // Same rounding: 100 px at density 1.5 gives 66.67 + 0.5, so 67.
            return (int)(pixels / Density + 0.5f);
        }

        public static Color ToAndroidColor(int argb)
        {
            // Alpha is in the top byte of the packed value.
            return new Color(argb);
        }

        public static Drawable GetFeatureDrawable(FeatureImageData imageData)
        {
            return GetFeatureDrawable(imageData.GeometryType, false, ToAndroidColor(imageData.Color));
        }

        /// <summary>
        /// A feature's symbol in its colour: a dot for a point, a line, a filled square for an area,
        /// an empty square for a form without geometry; highlighted ones get a black border.
        /// </summary>
        public static Drawable GetFeatureDrawable(GeometryType geometryType, bool highlighted, Color color)
        {
            // A 24 dp square. At density 2 that is 48 px, with a 6 px stroke and a 6 px inset.
            int size = ConvertDpToPixels(24);
            var bitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            var paint = new Paint { AntiAlias = true, Color = color, StrokeWidth = size / 8f };
            switch (geometryType)
            {
                case GeometryType.Point:
                    // The radius is a third of the size: 16 px at 48.
                    canvas.DrawCircle(size / 2f, size / 2f, size / 3f, paint);
                    break;
                case GeometryType.Line:
                    // A diagonal from lower left to upper right, inset by an eighth.
                    canvas.DrawLine(size / 8f, size * 7 / 8f, size * 7 / 8f, size / 8f, paint);
                    break;
                case GeometryType.Polygon:
                    canvas.DrawRect(size / 8f, size / 8f, size * 7 / 8f, size * 7 / 8f, paint);
                    break;
                // Any other geometry, including Null, gets only an outline.
                default:
                    paint.SetStyle(Paint.Style.Stroke);
                    canvas.DrawRect(size / 8f, size / 8f, size * 7 / 8f, size * 7 / 8f, paint);
                    break;
            }
            if (highlighted)
            {
                var border = new Paint { AntiAlias = true, Color = Color.Black, StrokeWidth = 2 };
                border.SetStyle(Paint.Style.Stroke);
                // Inset by 1 px so the 2 px border fits inside the bitmap.
                canvas.DrawRect(1, 1, size - 1, size - 1, border);
            }
            return new BitmapDrawable(bitmap);
        }

        private static float Density
        {
            get { return Application.Context.Resources.DisplayMetrics.Density; }
        }
    }
}
