/*
 * Dialog list element showing a checkable label with a three-state value: null for unset, true or
 * false. Values set through Value or BooleanValue raise OnValueChanged only when they differ from
 * the current one. A click toggles the value, updates the check mark and then raises CheckChanged.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class CheckboxElement : Element, View.IOnClickListener
	{
		bool? _booleanValue = null;
		CheckedTextView _checkedTextView;
		Color _normalTextColor;
		public EventHandler CheckChanged;


		public CheckboxElement(string caption) : base(caption, LayoutElementId.BooleanElement)
		{
		}

		public CheckboxElement(string caption, bool? value) : base(caption, LayoutElementId.BooleanElement)
		{
			_booleanValue = value;
		}

		public override object Value
		{
			get { return BooleanValue; }
			set
			{
				bool? newValue = null;

				if (value != null)
				{
					// Accepts anything Convert.ToBoolean handles, e.g. "True" or a non-zero
					// number; strings other than true/false throw FormatException.
					newValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				}

				BooleanValue = newValue;
			}
		}

		public bool? BooleanValue
		{
			get { return _booleanValue; }
			set
			{
				if (_booleanValue != value)
				{
					_booleanValue = value;
					OnValueChanged();
				}
			}
		}

        public override void CreateView(Context context)
        {
            View = DroidResources.LoadBooleanElementLayout(context, LayoutId, out _checkedTextView);
            // An unset value shows as unchecked.
            _checkedTextView.Checked = _booleanValue.HasValue && _booleanValue.Value;
            _checkedTextView.SetOnClickListener(this);
            _checkedTextView.Text = Caption;
            // A ReadOnly value set before the view existed takes effect here.
            _checkedTextView.Enabled = !ReadOnly;
            SetTextReadOnlyColor(_checkedTextView, _resourceHelper.GetColor("dialoglist_label_textcolor"));
            // Kept so the ReadOnly setter can reapply the label colour later.
            _normalTextColor = _resourceHelper.GetColor("dialoglist_label_textcolor");
        }

		public void OnClick(View v)
		{
			// Toggles true and false. A null (unset) value becomes true, as the user checked it.
			BooleanValue = BooleanValue.HasValue ? !BooleanValue.Value : true;
			// The BooleanValue setter does not touch the view, so the check mark is updated here.
			_checkedTextView.Checked = _booleanValue.HasValue && _booleanValue.Value;

			if (CheckChanged != null)
				CheckChanged(this, EventArgs.Empty);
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
				//if we're not doing this then the control might not exist
                if (_checkedTextView != null)
				{
					_checkedTextView.Enabled = !value;
					SetTextReadOnlyColor(_checkedTextView, _normalTextColor);
				}

			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_checkedTextView = null;
			}
		}

	}
}
