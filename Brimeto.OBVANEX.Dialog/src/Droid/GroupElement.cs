/*
 * A collapsible heading element for a dialog list that owns a list of child elements. The
 * constructor seeds that list with a hidden, read-only, italic "Not Applicable" placeholder.
 * Setting Visible passes the new state to each child that already has a view, hiding the children
 * while the group is collapsed. It shows the placeholder only when the group is visible and
 * collapsed, then asks the owning fragment to reapply view visibility. Collapsed toggles only the
 * placeholder, and only when the value actually changes.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TerraFlex.Resources;
using AView = Android.Views.View;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class GroupElement : Element
    {
        /// <summary>
        /// The constructor adds the placeholder as the first entry, and callers append real
        /// children after it through ChildElements.
        /// </summary>
        private readonly List<Element> _childElements = new List<Element>();
        public List<Element> ChildElements
        {
            get { return _childElements; }
        }

        public override Color TextColor
        {
            get
            {
                // Headings use their own resource color rather than the base element's text color.
                return _resourceHelper.GetColor("dialoglist_group_element_headingtext");
            }
        }

        private TextView _label;
        private readonly StringElement _notApplicableElement;

        public GroupElement(string caption) : base(caption, 0)
        {
            // The placeholder starts invisible and has no label, so only the "Not Applicable" text
            // shows once a collapsed group reveals it.
            _notApplicableElement = new StringElement("", "Not Applicable", TypefaceStyle.Italic) { ReadOnly = true, ShowLabel = false, Visible = false };
            ChildElements.Add(_notApplicableElement);
        }

        public override void CreateView(Context context)
        {
            // The layout loader returns the caption TextView through the out parameter, and it may
            // be null, hence the guard before setting its text.
            View = DroidResources.LoadGroupLayout(context, LayoutId, out _label);
            if (_label != null) _label.Text = this.Caption;
            Label = _label;
        }

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                base.Visible = value;
                foreach (Element element in ChildElements)
                {
                    // Children that have no view yet keep their own Visible value.
                    if (element.View != null)
                    {
                        element.Visible = value && !Collapsed;
                    }
                }
                // The placeholder is also in ChildElements, so this overrides what the loop gave
                // it; for example, value true with Collapsed true hides the real children and
                // shows the placeholder.
                _notApplicableElement.Visible = value && Collapsed;
                if (DialogListFragment != null)
                {
                    DialogListFragment.SetElementViewVisibility();
                }
            }
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                if (_label != null && View != null)
                {
                    // The read-only color is reapplied only once the view and label exist.
                    SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
                }
            }
        }

        public override bool Collapsed
        {
            get
            {
                return base.Collapsed;
            }
            set
            {
                // Only the placeholder changes here; the other children and the fragment pick up
                // the new state the next time Visible is set.
                bool changed = value != base.Collapsed;
                base.Collapsed = value;
                if (changed)
                {
                    _notApplicableElement.Visible = value;
                }
            }
        }
    }
}
