/*
 * Shows a caption with Yes and No radio buttons over a nullable boolean value. CreateView inflates
 * the layout, checks the button that matches a non-null value, then attaches the change listener
 * and applies read-only state and colours. Checking a button writes BooleanValue and raises
 * CheckChanged. Before CreateView runs, the view fields are null and the ReadOnly setter only
 * stores the flag.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using System.Globalization;


namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class YesNoElement : Element,RadioGroup.IOnCheckedChangeListener
	{
		private TextView _label;
		private RadioGroup _radioGroup;
		private RadioButton _radioButtonYes;
		private RadioButton _radioButtonNo;
		private Color _labelTextcolor;
		private Color _darkBlue;
		private bool? _booleanValue;

		/// <summary>
		/// Without an explicit value the element starts at false, not null.
		/// </summary>
		public YesNoElement (String caption) 
			: this(caption, false)
		{
		}

		public YesNoElement (String caption, bool? value) 
			: base(caption, InputTypes.Boolean)
		{
			_booleanValue = value;
		}

		public override object Value
		{
			get
			{
				return BooleanValue;
			}
			set
			{
			    bool? oldBool = null;
				if (value != null)
				{
                    // Convert.ToBoolean takes booleans, numbers (non-zero gives true) and strings
                    // such as "True" or "false"; other strings throw FormatException.
                    oldBool = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				}
			    BooleanValue = oldBool;
			}
		}
		
		public bool? BooleanValue
        {
		    get
		    {
		        return _booleanValue;
		    }
		    set
		    {
		        // OnValueChanged fires only on a real change, so setting the same value, including
		        // null to null, is silent.
		        if (_booleanValue != value)
		        {
		            _booleanValue = value;
		            OnValueChanged ();
		        }
		    }
        }
		
		public override void CreateView (Context context)
		{
			View = DroidResources.LoadYesNoElementLayout(context, LayoutId, out _label, out _radioGroup, out _radioButtonYes, out _radioButtonNo);
			this.Label = _label;

			_radioButtonYes.Text = Brimeto.OBVANEX.Resources.TerraFlexStrings.Yes;
			_radioButtonNo.Text = Brimeto.OBVANEX.Resources.TerraFlexStrings.No;
			
			// The initial button is checked before the listener is attached at the next step, so
			// restoring the value does not fire OnCheckedChanged.
			if (_booleanValue != null)
			{
				if (_booleanValue == true)
				{
					_radioGroup.Check(_radioButtonYes.Id);
				}
				else
				{
					_radioGroup.Check(_radioButtonNo.Id);
				}
			}

			_radioGroup.SetOnCheckedChangeListener(this);

            _radioGroup.Enabled = !ReadOnly;
            _radioButtonYes.Enabled = !ReadOnly;
            _radioButtonNo.Enabled = !ReadOnly;

            _labelTextcolor = _resourceHelper.GetColor("dialoglist_label_textcolor");

            _darkBlue = _resourceHelper.GetColor("brimeto_dark_blue");

            // Label
            SetTextReadOnlyColor(_label, _labelTextcolor);

            // No, Yes
            SetTextReadOnlyColor(_radioButtonNo, _darkBlue);
            SetTextReadOnlyColor(_radioButtonYes, _darkBlue);
        }

		/// <summary>
		/// Any id other than the Yes button's, including -1 when the group is cleared, stores
		/// false.
		/// </summary>
		public void OnCheckedChanged (RadioGroup group, int checkedId)
		{
			if (checkedId == _radioButtonYes.Id)
			{
				BooleanValue = true;
			}
			else
			{
				BooleanValue = false;
			}

			// CheckChanged is raised on every checked change, even when BooleanValue did not
			// change.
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
				// The null checks let ReadOnly be set before CreateView has created the views.
				base.ReadOnly = value;

				// Label
                if (_label != null)
                {
                    SetTextReadOnlyColor(_label, _labelTextcolor);
                }

                // No
                if (_radioButtonNo != null)
                {
                    SetTextReadOnlyColor(_radioButtonNo, _darkBlue);
                    _radioButtonNo.Enabled = !value;
                }

                // Yes
                if (_radioButtonYes != null)
                {
                    SetTextReadOnlyColor(_radioButtonYes, _darkBlue);
                    _radioButtonYes.Enabled = !value;
                }
			}
		}
		
		public EventHandler CheckChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _radioGroup = null;
                _radioButtonYes = null;
                _radioButtonNo = null;
            }
        }
	}
}
