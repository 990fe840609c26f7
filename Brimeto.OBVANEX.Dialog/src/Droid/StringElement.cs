/*
 * Shows a caption label and a string value in an Android list row, with an optional choice
 * indicator. CreateView loads the layout through DroidResources and keeps the label, text view and
 * indicator, then applies colours, enabled state and an optional typeface. Setting StringValue,
 * directly or through Value, updates the text view when one exists and raises OnValueChanged.
 * Changing ReadOnly recolours the views, toggles the text view's enabled state and hides or shows
 * the indicator.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class StringElement : Element
	{
		private string _stringValue;
		private TextView _label;
        protected TextView _textView;
		private ImageView _choiceIndicator;
        protected Context _context;
		private bool _selectable;
		private TypefaceStyle? _style;

        public bool Selectable 
		{
			get
			{
				return _selectable;
			}
			set
			{
				_selectable = value;
			}
		}

		private bool _showLabel = true;
		public bool ShowLabel
		{
			get
			{
				return _showLabel;
			}
			set
			{
				_showLabel = value;
			}
		}

        public StringElement(string caption)
            : this(caption, (string)null)
        {
        }

        public StringElement(string caption, int layoutId)
            : this(caption, null, layoutId)
        {
        }

		public StringElement(string caption, string value)
			: this(caption, value, 6)
		{
		}

		/// <summary>
		/// The style is applied in CreateView only when one was given here.
		/// </summary>
		public StringElement(string caption, string value, TypefaceStyle style)
			: this(caption, value, 6)
		{
			_style = style;
		}

		public StringElement(string caption, string value, int layoutId)
			: base(caption, layoutId)
		{
			_stringValue = value;
		}

        /// <summary>
        /// Value turns null into an empty string, but the following StringValue assignment stores
        /// the raw value again, so OnValueChanged is raised twice and a null value ends up null.
        /// </summary>
        public StringElement(string caption, string value, EventHandler tapped)
			: base(caption, 8)
		{
			Selectable = true;
            Value = value;
            StringValue = value;
			Click = tapped;
		}

		#region implementation of ASValueElement

		public override object Value
		{
			get
			{
				return StringValue;
			}

			set
			{
				// A non-null value that is not a string throws InvalidCastException here.
				if (value == null)
                {
                    StringValue = string.Empty;
                }
				else
                {
					StringValue = (string)value;
                }
			}
		}

		public string StringValue
		{
			get
			{
				return _stringValue;
			}

			set
			{
				_stringValue = value;

				// Before CreateView, or after the text view is cleared, only the field changes;
				// CreateView later copies it into the view.
				if (_textView != null)
                {
					_textView.Text = _stringValue;
                }

				OnValueChanged();
			}
		}

		#endregion

		public override void CreateView(Context context)
		{
			_context = context;
			View = DroidResources.LoadStringElementLayout(context, LayoutId, out _label, out _textView, out _choiceIndicator);

			// Passing 0 clears the row's background.
			if (!_selectable)
			{
				View.SetBackgroundResource(0);
			}

			if (_label != null)
			{
				SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
				Label = _label;
				_label.Visibility = ShowLabel ? ViewStates.Visible : ViewStates.Gone;
			}

			if (_textView != null)
			{
				_textView.Text = StringValue;
				_textView.Enabled = !ReadOnly;
				SetTextReadOnlyColor(_textView, _resourceHelper.GetColor("brimeto_dark_blue"));
				if (_style.HasValue)
				{
					SetTextStyle(_textView, _style);
				}
			}

            SetChoiceIndicatorVisibility();
		}

        /// <summary>
        /// Only the text view reference is dropped; the label and indicator references stay.
        /// </summary>
        protected override void OnViewNulled()
        {
            _textView = null;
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

				// Colours are reapplied only while a view exists.
				if (_label != null && View != null)
				{
					SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
				}

				if (_textView != null)
				{
					if (View != null)
					{
						SetTextReadOnlyColor(_textView, _resourceHelper.GetColor("brimeto_dark_blue"));
					}
					// The enabled state follows ReadOnly even without a view.
					_textView.Enabled = !value;
				}

                SetChoiceIndicatorVisibility();
			}
		}

		[Preserve]
		public void OnClick(View v)
		{
			// Taps on non-selectable elements are ignored; selectable ones travel to the fragment
			// through the view's Tag.
			if (Selectable)
			{
				v.Tag = this;
				DialogListFragment.OnClick(v);
			}
		}

        private void SetChoiceIndicatorVisibility()
        {
			if (_choiceIndicator != null)
			{
                _choiceIndicator.Visibility = ReadOnly ? ViewStates.Gone : ViewStates.Visible;
			}
        }

        /// <summary>
        /// Clearing the text view stops later StringValue changes from writing to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _textView = null;
            }
        }
	}
}
