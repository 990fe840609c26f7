/*
 * Pairs a not-applicable label view with the page element it belongs to. Both are set once in the
 * constructor and exposed read-only.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Graphics;


namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class NotApplicable
	{
        private TextView _notApplicableLabel;
        private PageElement _pageElement;
        public TextView Label
        {
            get
            {
                return _notApplicableLabel;
            }
        }

        public PageElement PageElement
        {
            get
            {
                return _pageElement;
            }
        }

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        public NotApplicable(TextView notApplicableLabel, PageElement pageElement)
        {
            _notApplicableLabel = notApplicableLabel;
            _pageElement = pageElement;
        }
	}
}
