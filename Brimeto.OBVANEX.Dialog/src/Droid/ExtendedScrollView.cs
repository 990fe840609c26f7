/*
 * A ScrollView that reports every scroll position change to subscribers through the ScrollChanged
 * event.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class ExtendedScrollView : ScrollView
    {
        /// <summary>
        /// Receives the new left and top scroll offsets, then the previous ones.
        /// </summary>
        public delegate void ScollerPositionHandler(int l, int t, int oldl, int oldt);
        public event ScollerPositionHandler ScrollChanged;
        public ExtendedScrollView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The attribute-set constructors let the view be inflated from an XML layout.
        /// </summary>
        public ExtendedScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ExtendedScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void OnScrollChanged (int l, int t, int oldl, int oldt)
        {
            // Base handling runs first, so subscribers see the view already at its new position.
            base.OnScrollChanged (l, t, oldl, oldt);
            if (ScrollChanged != null)
            {
                ScrollChanged (l, t, oldl, oldt);
            }
        }
    }
}
