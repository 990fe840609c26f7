// Stand-in for the phone's camera app (a device that can't be had here): it answers the image-capture intent
// (MediaStore.ACTION_IMAGE_CAPTURE) by "taking" a picture and writing it as a JPEG into the content URI given in the
// "output" extra, then returns Ok. The picture is drawn from its number (the how-many-th photo taken): a grey level and
// a bar per photo, so two photos differ.
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Camera
{
    [Activity]
    [IntentFilter(new[] { "android.media.action.IMAGE_CAPTURE" })]
    public class CameraActivity : Activity
    {
        private static int _photosTaken;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var output = Intent.GetParcelableExtra("output") as Android.Net.Uri;
            if (output == null)
            {
                SetResult(Result.Canceled);
                Finish();
                return;
            }
            int number = Interlocked.Increment(ref _photosTaken);
            var bitmap = Bitmap.CreateBitmap(160, 120, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            int grey = (number * 40) % 256;
            canvas.DrawColor(Color.Rgb(grey, grey, grey));
            var paint = new Paint { Color = Color.Red };
            for (int i = 0; i < number; i++)
            {
                canvas.DrawRect(10 + i * 12, 10, 18 + i * 12, 110, paint);
            }
            using (var stream = ContentResolver.OpenOutputStream(output))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
            }
            SetResult(Result.Ok);
            Finish();
        }
    }
}
