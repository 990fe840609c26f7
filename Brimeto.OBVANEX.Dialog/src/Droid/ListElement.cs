/*
 * Presents a captioned choice list as a picker dialog. It is single-select with radio items or
 * multi-select with checkboxes, and can add an Other item that takes free text. Display strings
 * and stored objects are parallel lists matched by index, and each domain item view's Id is its
 * choice index. Value holds one object or, in multi-select, an IList<object>, and every assignment
 * recomputes StringValue. SelectedItemChanged fires when a commit changes that string. Radio taps
 * commit and close the dialog at once, while checkbox and Other edits commit only through OnOK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
	public class ListElement : StringElement, IDialogInterfaceOnCancelListener
	{
		/// <summary>
		/// Raised after OnOK or OnRadioClick, and only when the committed StringValue differs from
		/// the one before the commit.
		/// </summary>
		public EventHandler SelectedItemChanged;
		private int _otherMaximumLength = 50;
		private object _value;
		private List<string> _stringChoices;
		private List<object> _objectChoices;
		private AlertDialog _pickListDialog;
		private ScrollView _vScrollView;
		private RadioGroup _radioGroup;
		private EditText _freeFormText;
		/// <summary>
		/// Holds the text of the last committed Other entry; in single-select an empty string means
		/// Other starts unchecked when the dialog is built.
		/// </summary>
		private string _freeFormTextValue = string.Empty;
		private bool _allowMultiSelect = false;
		private bool _allowNonDomainValues = false;
		private CheckedTextView _otherCheckedTextView;
		readonly string NonDomainItemName = Brimeto.OBVANEX.Resources.TerraFlexStrings.Other;
		/// <summary>
		/// Holds the domain choice views of the latest dialog in index order; the Other view is
		/// kept apart in _otherCheckedTextView.
		/// </summary>
		private List<CheckedTextView> _checkedTextViews = new List<CheckedTextView>();

		/// <summary>
		/// Uses the strings as the stored objects, with no multi-select, no Other item and a
		/// maximum length of 0.
		/// </summary>
		public ListElement(string caption, object value, List<string> stringChoices) 
			: this( caption, value, stringChoices, null, false, false, 0){}

		public ListElement(string caption, object value, List<string> stringChoices, List<object> objectChoices)
			: this(caption, value, stringChoices, objectChoices, false, false, 0) { }

		public ListElement(string caption, object value, List<string> stringChoices, List<object> objectChoices,
			bool allowMultiSelect, bool allowNonDomainValues, int maximumLength)
			:base(caption, ElementType.List )
		{
			Selectable = true;
			_stringChoices = stringChoices;
			_objectChoices = objectChoices;
			_allowMultiSelect = allowMultiSelect;
			_allowNonDomainValues = allowNonDomainValues;
			_otherMaximumLength = maximumLength;

			// Without object choices, the display strings double as the stored values, so both
			// lists keep the same length.
			if (_objectChoices == null)
			{
				_objectChoices = new List<object>();

				foreach (var stringChoice in _stringChoices)
					_objectChoices.Add(stringChoice);
			}
		
			Value = value;

            // Set non-domain values if allowed
            if (allowNonDomainValues && value != null)
            {
                if (value is System.Collections.IList)
                {
                    // Only the first list item outside the choices becomes the free-form text; a
                    // list value must be an IList<object> for this cast.
                    var items = (IList<object>)value;
                    foreach (var item in items)
                    {
                        if (!_objectChoices.Contains(item))
                        {
                            _freeFormTextValue = item.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    if (!_objectChoices.Contains(value))
                        _freeFormTextValue = value.ToString();
                }
            }
		}

		/// <summary>
		/// Maps the value to display text through the parallel lists. With strings [Oak, Pine] and
		/// objects [1, 2], the multi-select value [2, "Elm"] gives "Pine | Elm", and the
		/// single-select value 1 gives "Oak". A single value outside the choices uses ToString,
		/// while such items in a list are cast to string.
		/// </summary>
		private string GetStringValue()
		{
			if (_value == null)
				return string.Empty;

			if (!_allowMultiSelect)
			{
				if (_objectChoices.Contains(_value))
					return _stringChoices[_objectChoices.IndexOf(_value)];

				return _value.ToString();
			}

			// This starts as null, so an empty multi-select list returns null rather than an empty
			// string.
			string text = null;

			var items = (System.Collections.Generic.IList<object>)_value;
			foreach (var item in items)
			{
				if (!string.IsNullOrEmpty(text))
					text += " | ";

				if (_objectChoices.Contains(item))
					text += _stringChoices[_objectChoices.IndexOf(item)];
				else
					text += (string)item;
			}

			return text;
		}

		public override object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Recomputed on every set, so StringValue can be compared before and after a
				// commit.
				StringValue = GetStringValue();
			}
		}

		/// <summary>
		/// Each call inflates a fresh layout and new item views and rebuilds _checkedTextViews, so
		/// nothing from an earlier dialog is reused.
		/// </summary>
		public override void OnViewClicked()
		{
			var _dialogView = _resourceHelper.LoadLayout("list_dialoglayout");

			_vScrollView = _dialogView.FindViewById<ScrollView>(_resourceHelper.GetViewId("vScrollView"));
			_radioGroup = _dialogView.FindViewById<RadioGroup>(_resourceHelper.GetViewId("radioGroup"));
			_freeFormText = _dialogView.FindViewById<EditText>(_resourceHelper.GetViewId("editText"));

			_freeFormText.EditorAction += new EventHandler<TextView.EditorActionEventArgs>(freeFormText_EditorAction);
			// A negative length skips the filter; otherwise free text is capped at that many
			// characters.
			if (_otherMaximumLength >= 0)
				_freeFormText.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(_otherMaximumLength) });
			_freeFormText.Text = _freeFormTextValue;
			_freeFormText.Visibility = _allowNonDomainValues ? ViewStates.Visible : ViewStates.Gone;

			var style = _context.Resources.GetIdentifier("MyAlertDialogStyle", "style", _context.PackageName);
			var builder = new AlertDialog.Builder(_context, style);
			
			builder.SetView(_dialogView);
			builder.SetCancelable(true);
			builder.SetOnCancelListener(this);

			builder.SetTitle(Caption);
			builder.SetCancelable(false);
			// Only these modes get OK and Cancel buttons; a plain single-select list commits on
			// the radio tap itself.
			if (_allowMultiSelect || _allowNonDomainValues)
			{
				builder.SetNegativeButton(Brimeto.OBVANEX.Resources.TerraFlexStrings.Cancel, (x,y) => OnCancel(null));
				builder.SetPositiveButton(Brimeto.OBVANEX.Resources.TerraFlexStrings.Ok, OnOK);
			}

			if (!_allowMultiSelect)
				AddRadioButtons();
			else
				AddCheckBoxes();

            _pickListDialog = builder.Create();
			_pickListDialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
			// Applied to the created dialog, this overrides the builder's SetCancelable(false), so
			// a back press cancels it and reaches OnCancel.
			_pickListDialog.SetCancelable(true);
			_pickListDialog.Show();
		}

		void freeFormText_EditorAction(object sender, TextView.EditorActionEventArgs e)
		{
			if (e.ActionId == ImeAction.Done)
			{
				OnOK(this, new EventArgs());
			}
		}
		
		private void ToggleSoftInputKeyboard(bool showKeyboard)
		{
			var manager = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);

			if (showKeyboard)
			{
				manager.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);	
				// Scrolling to and focusing the text field are posted 500 ms later on the current
				// looper, after the keyboard toggle has been requested.
				new Handler().PostDelayed(()=> 
				{
					_vScrollView.ScrollTo(0, _freeFormText.Top);
					_freeFormText.RequestFocus();
					_freeFormText.SetCursorVisible(true);	
				}, 500);	
			}
			else
			{
				_freeFormText.SetCursorVisible(false);
				if (manager.IsAcceptingText)
					manager.HideSoftInputFromWindow(_freeFormText.WindowToken, HideSoftInputFlags.None);
			}
		}
		
		public void OnCancel(IDialogInterface dialog)
		{
			// Clearing the reference stops OnOK and OnRadioClick from dismissing the dialog again;
			// Value stays unchanged.
			_pickListDialog = null;
			ToggleSoftInputKeyboard(false);
		}

		private void OnOK(object sender, EventArgs e)
		{
			var initialString = StringValue;
			if (!_allowMultiSelect)
			{
				// Radio choices are already committed by OnRadioClick, so single-select only
				// handles Other here, and its trimmed text becomes Value even when it is empty.
				if (_otherCheckedTextView != null  && _otherCheckedTextView.Checked)
				{
					Value = _freeFormText.Text.Trim();
					_freeFormTextValue = StringValue;
				}
			}
			else
			{
				var selected = new List<object>();

				foreach (var checkedTextView in _checkedTextViews)
				{
					// Id is the choice index; the Other view is excluded by reference because its
					// Id equals the choice count.
					if (checkedTextView.Checked && checkedTextView != _otherCheckedTextView)
						selected.Add(_objectChoices[checkedTextView.Id]);
				}

				if (_otherCheckedTextView != null)
				{
					// Free text is appended last, which AddCheckBoxes relies on to re-check Other;
					// blank text drops it.
					if (_otherCheckedTextView.Checked && _freeFormText.Text.Trim().Length > 0)
					{
						_freeFormTextValue = _freeFormText.Text.Trim();
						selected.Add(_freeFormTextValue);
					}
					else
						_freeFormTextValue = string.Empty;
				}


				// An empty selection stores null, not an empty list.
				Value = selected.Count > 0 ? selected : null;
			}

			if (initialString != StringValue && SelectedItemChanged != null)
			{
				SelectedItemChanged(this, new EventArgs());
			}

			ToggleSoftInputKeyboard(false);
			if (_pickListDialog != null)
			{
				_pickListDialog.Dismiss();
				_pickListDialog = null;
			}
		}

		private void AddRadioButtons()
		{
			_checkedTextViews.Clear();
			// Add the _otherCheckedTextView as a radiobutton.
			var id = 0;
			
			foreach (var choice in _stringChoices)
			{
				var item = _resourceHelper.LoadLayout("list_checkedtextradio");
				
				var checkedTextView = item.FindViewById<CheckedTextView>(_resourceHelper.GetViewId("checkedTextView"));
		
				// Checked by comparing display text with StringValue, so a free-form value equal
				// to a choice's text marks that choice.
				checkedTextView.Checked = StringValue == choice;
				checkedTextView.Click += OnRadioClick;
				checkedTextView.Id = id++;
				checkedTextView.Text = choice;
				_radioGroup.AddView(item);

				_checkedTextViews.Add(checkedTextView);
			}

			if (_allowNonDomainValues)
			{
				var isOtherItemSelected = !string.IsNullOrEmpty(_freeFormTextValue);
				_freeFormText.Enabled = isOtherItemSelected;
	
				var item = _resourceHelper.LoadLayout("list_checkedtextradio");
				var checkedTextView = item.FindViewById<CheckedTextView>(_resourceHelper.GetViewId("checkedTextView"));
				checkedTextView.Checked = isOtherItemSelected;
				checkedTextView.Click += OnOtherClicked;
				checkedTextView.Id = id;
				checkedTextView.Text = NonDomainItemName;
				_radioGroup.AddView(item);

				_otherCheckedTextView = checkedTextView;
			}
		}

		/// <summary>
		/// Commits the tapped domain choice at once: it closes the dialog, clears any Other text
		/// and sets Value from the view's Id, so tapping the second item stores _objectChoices[1].
		/// </summary>
		public void OnRadioClick(object sender, EventArgs args)
		{
			var selectedItemTextView = (CheckedTextView)sender;
			selectedItemTextView.Toggle();
			ToggleSoftInputKeyboard(false);

			if (_pickListDialog != null)
			{
				_pickListDialog.Dismiss();
				_pickListDialog = null;
			}

			_freeFormTextValue = string.Empty;
			var initialString = StringValue;
			Value = _objectChoices[selectedItemTextView.Id];
			
			if (initialString != StringValue && SelectedItemChanged != null)
			{
				SelectedItemChanged(this, new EventArgs());
			}
		}

		private void AddCheckBoxes()
		{
			_checkedTextViews.Clear();

			var id = 0;
			// Null when nothing is selected, in which case no box starts checked.
			var values = (System.Collections.Generic.IList<object>)_value;
			foreach (var choice in _stringChoices)
			{
				var item = _resourceHelper.LoadLayout("list_checkedtextcheckbox");

				var checkedTextView = item.FindViewById<CheckedTextView>(_resourceHelper.GetViewId("checkedTextView"));
				checkedTextView.Click += OnCheckboxClicked;
				
				checkedTextView.Checked = (values != null && values.Contains(_objectChoices[id]));
				checkedTextView.SetText(choice, TextView.BufferType.Normal);
				checkedTextView.Id = id++;
				_radioGroup.AddView(item);

				_checkedTextViews.Add(checkedTextView);
			}

			if (_allowNonDomainValues)
			{
                // Other counts as checked when the last stored item is outside the choices, which
                // matches the order OnOK uses. For example, objects [1, 2] with value [1, "Elm"]
                // checks Other.
                var isNonDomainItemChecked = values != null && values.Count > 0 && (!_objectChoices.Contains(values.Last()));
				_freeFormText.Enabled = isNonDomainItemChecked;

				var item = _resourceHelper.LoadLayout("list_checkedtextcheckbox");
				var checkedTextView = item.FindViewById<CheckedTextView>(_resourceHelper.GetViewId("checkedTextView"));
				checkedTextView.Checked = isNonDomainItemChecked;
				checkedTextView.Text = NonDomainItemName;
				checkedTextView.Click += OnOtherClicked;
				checkedTextView.Id = id;
				_radioGroup.AddView(item);

				_otherCheckedTextView = checkedTextView;
			}
		}

		/// <summary>
		/// Changes only the view's check state; the selection is read back in OnOK.
		/// </summary>
		private void OnCheckboxClicked(object sender, EventArgs args)
		{
			var selectedItemTextView = (CheckedTextView)sender;
			selectedItemTextView.Toggle();
		}

		public void OnOtherClicked(object sender, EventArgs args)
		{
			if (!_allowMultiSelect)
			{
				// Toggle off all the radio buttons (if any). Keep the Other checked on to avoid un-checking it.
				foreach (var checkedTextView in _checkedTextViews.Where(checkedTextView => checkedTextView.Checked))
				{
					checkedTextView.Toggle();
				}
			}

			var selectedOtherTextView = (CheckedTextView)sender;

			// Returns when single-select is on and Other is already checked, so a second tap
			// leaves it checked; multi-select always toggles.
			if (!(_allowMultiSelect || !selectedOtherTextView.Checked))
				return;

			selectedOtherTextView.Toggle();   
			
			if (selectedOtherTextView.Checked)
			{
				_freeFormText.Enabled = true;
				_freeFormText.Hint = Brimeto.OBVANEX.Resources.TerraFlexStrings.PleaseSpecify;
				ToggleSoftInputKeyboard(true);
			}
			else
			{
				_freeFormText.Enabled = false;
				_freeFormText.Hint = "";
				ToggleSoftInputKeyboard(false);
			}
		}

		/// <summary>
		/// Drops references to the item container and text field only when disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_radioGroup = null;
				_freeFormText = null;
			}
		}

		public int SelectedIndex
		{
			get
			{
				// Returns -1 when the value is not one of the object choices, such as free text or
				// a multi-select list.
				if (_objectChoices != null)
					return _objectChoices.IndexOf(_value);

				return -1;
			}
		}

		public List<string> StringChoices
		{
			get { return _stringChoices; }
		}

		public List<object> ObjectChoices
		{
			get { return _objectChoices; }
		}

		/// <summary>
		/// Replaces both lists, which must stay parallel, and sets the value without going through
		/// the Value setter. StringValue is recomputed, but no event fires and the stored free-form
		/// text is left as it is.
		/// </summary>
		public void UpdateChoices(List<string> stringChoices, List<object> objectChoices, object value)
		{
			_stringChoices = stringChoices;
			_objectChoices = objectChoices;
			_value = value;
            StringValue = GetStringValue();
        }
	}
}
