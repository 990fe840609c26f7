/*
 * A tab item in the page tab strip, whose selection state sets the label text color and the
 * divider color. The colors are applied when the view is created and each time IsSelected changes.
 * An empty caption becomes "*".
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TerraFlex.Resources;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// The selectable items in the page tabs at the top of the Page view
    /// </summary>
    public class PageElement : Element
    {
        #region Fields

        private bool _isSelected;
        private TextView _label;
        private View _divider;

        #endregion

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                SetColours();
            }
        }

        public PageElement(string caption) : base(caption, DroidResources.ElementLayout.pageelement)
        {
            if (caption == "")
            {
                // Only the empty string is replaced; a null caption is passed through unchanged.
                base.Caption = "*";
            }
        }

        public override void CreateView(Context context)
        {
            View = DroidResources.LoadPageTabItem(context, LayoutId, out _label, out _divider);
            _label.Text = Caption;
            Label = _label;
            SetColours();
        }

        protected override void OnViewNulled()
        {
            _label = null;
            _divider = null;
        }

        private void SetColours()
        {
            // This returns without changes when there is no resource helper; otherwise it needs
            // _label and _divider from CreateView.
            if (_resourceHelper == null)
            {
                return;
            }
            if (IsSelected)
            {
                // Selected tabs use the normal label color and a gray divider, while unselected
                // tabs use the read-only color and a transparent divider.
                _label.SetTextColor(_resourceHelper.GetColor("dialoglist_label_textcolor"));
                _divider.SetBackgroundColor(_resourceHelper.GetColor("brimeto_light_gray2"));
            }
            else
            {
                _label.SetTextColor(_resourceHelper.GetColor("dialoglist_readonly_textcolor"));
                _divider.SetBackgroundColor(Color.Transparent);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _label = null;
                _divider = null;
            }
        }
    }
}
