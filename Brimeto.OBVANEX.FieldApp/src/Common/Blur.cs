using System.IO;
using Android.Graphics;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The Android image blur: the image is shrunk to an eighth and drawn back to its size with
    /// filtering, which smooths out its detail.
    /// </summary>
    public class Blur : IBlur
    {
        public byte[] BlurImage(byte[] image)
        {
            var bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            if (bitmap == null)
                return null;
            var small = Bitmap.CreateScaledBitmap(bitmap, System.Math.Max(1, bitmap.Width / 8), System.Math.Max(1, bitmap.Height / 8), true);
            var blurred = Bitmap.CreateScaledBitmap(small, bitmap.Width, bitmap.Height, true);
            using (var stream = new MemoryStream())
            {
                blurred.Compress(Bitmap.CompressFormat.Jpeg, 80, stream);
                return stream.ToArray();
            }
        }
    }
}
