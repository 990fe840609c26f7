using Android.Views;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Value converters for bindings.
    /// </summary>
    public static class Converters
    {
        public static ViewStates BoolToVisibleOrGone(bool visible)
        {
            return visible ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Visible when there is text to show.
        /// </summary>
        public static ViewStates TextToVisibility(string text)
        {
            return string.IsNullOrEmpty(text) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
