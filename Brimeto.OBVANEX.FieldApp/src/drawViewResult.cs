/*
 * Reads back what DrawFragment.OnOk put into an Intent, using the same extra keys.
 */
using Android.Content;
using Brimeto.MGISSDK.Utilities;

namespace Brimeto.OBVANEX.FieldApp
{
    public class DrawViewResult
    {

        /// <summary>
        /// Missing extras give false, false and a null Filename.
        /// </summary>
        public static DrawViewResult FromIntent(Intent intent)
        {
            return new DrawViewResult
            {
                IsCleared = intent.GetBooleanExtra("isCleared", false),
                IsDrawn = intent.GetBooleanExtra("isDrawn", false),
                Filename = intent.GetStringExtra("filename")
            };
        }

        public bool IsCleared { get; set; }

        public bool IsDrawn { get; set; }

        public string Filename { get; set; }
    }
}
