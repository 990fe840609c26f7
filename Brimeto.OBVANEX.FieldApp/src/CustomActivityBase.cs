/*
 * Base activity that tracks the resumed activity in a static property and gives each activity a
 * page key handed over through NextPageKey.
 */
using Android.Support.V7.App;

namespace Brimeto.OBVANEX.FieldApp
{
    public class CustomActivityBase : AppCompatActivity
    {
        public static CustomActivityBase CurrentActivity { get; private set; }
        internal string ActivityKey { get; private set; }
        internal static string NextPageKey { get; set; }

        /// <summary>
        /// Does nothing when no activity is current.
        /// </summary>
        public static void GoBack()
        {
            if (CurrentActivity != null)
            {
                CurrentActivity.Finish();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Cleanup();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            // Set on every resume and cleared only on destroy, so a paused activity stays current
            // until another activity resumes or it is destroyed.
            CurrentActivity = this;
            // The key is taken once, on first resume. NextPageKey is then cleared so the next
            // activity cannot pick up the same key.
            if (string.IsNullOrEmpty(ActivityKey))
            {
                ActivityKey = NextPageKey;
                NextPageKey = null;
            }

            base.OnResume();            
        }

        private void Cleanup()
        {
            // Cleared only if no other activity has become current in the meantime.
            if (CurrentActivity == this)
            {
                CurrentActivity = null;
            }
        }
    }
}
