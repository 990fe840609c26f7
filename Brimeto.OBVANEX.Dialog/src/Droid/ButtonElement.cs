/*
 * Dialog list element that shows a button and hands its clicks to DialogListFragment with the
 * element attached to the view's Tag. The constructors pick the layout id and, in two of the
 * three, custom background and text colours. CreateView then loads the layout, sets the caption
 * and, when colours were given, installs a pressed/unpressed state background.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class ButtonElement : Element, View.IOnClickListener
	{
	    public enum Alignment
		{
			Center,
			Left,
			Right
		};


	    private Button _button;
        private Color _background;
        private Color _textColor;
	    private bool _customColors;

	    public ButtonElement(string caption, EventHandler tapped)
            : base(caption, LayoutElementId.ToolbarButton)
	    {
	        // No colours are stored, so the layout's own styling is used.
	        Click = tapped;
	    }

        public ButtonElement(string caption, EventHandler tapped, uint background, uint textColor)
            : base(caption, LayoutElementId.ToolbarButton)
		{
			Click = tapped;
			// The unchecked cast keeps the ARGB bit pattern, e.g. 0xFF0000FF gives opaque blue.
			_background = new Color((int)background);
			_textColor = new Color((int)textColor);
			_customColors = true;
		}


		public ButtonElement(string caption, EventHandler tapped, uint background, uint textColor, Alignment alignment)
            : base(caption, Layout(alignment))
		{
		    Click = tapped;
			_background = new Color((int)background);
			_textColor = new Color((int)textColor);
			_customColors = true;
		}

        /// <summary>
        /// Static because it runs in the constructor's base call, before the instance exists;
        /// Center and any other value map to the plain toolbar button.
        /// </summary>
        private static LayoutElementId Layout(Alignment alignment)
        {
            LayoutElementId layoutElementId;
            switch (alignment)
            {
                case Alignment.Left:
                    layoutElementId = LayoutElementId.ToolbarButtonLeft;
                    break;
                case Alignment.Right:
                    layoutElementId = LayoutElementId.ToolbarButtonRight;
                    break;
                default:
                    layoutElementId = LayoutElementId.ToolbarButton;
                    break;
            }

            return layoutElementId;
        }

        public override void CreateView(Context context)
        {
            View = DroidResources.LoadButtonLayout(context, LayoutId, out _button);
            if (View != null)
			{
                _button.Text = Caption;
                _button.SetOnClickListener(this);
			    if (_customColors)
			    {
					var states = new StateListDrawable();
					// The unpressed state shows the custom background; the pressed state uses the
					// pale selector colour.
					states.AddState(new[] { -Android.Resource.Attribute.StatePressed },
						new ColorDrawable(new Color((int)_background)));

				    states.AddState(new[] { Android.Resource.Attribute.StatePressed }, new ColorDrawable(_resourceHelper.GetColor("button_selector_pale")));

                    _button.SetBackgroundColor(_background);
                    _button.SetBackgroundDrawable(states);
                    _button.SetTextColor(_textColor);
                }
			}
		}

        public void OnClick(View v)
        {
            // The shared click handler finds this element through the view's Tag.
            v.Tag = this;
			DialogListFragment.OnClick(v);
        }

        public override String Caption
        {
            get { return base.Caption; }
            set
            {
                base.Caption = value;

                // Before CreateView there is no button, so the caption is only stored and applied
                // when the view is built.
                if (_button != null)
                    _button.Text = value;
            }
        }
	}
}
