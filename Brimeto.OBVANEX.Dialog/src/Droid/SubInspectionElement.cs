/*
 * A string element whose text is the count of object choices that have a non-null Relationship,
 * written with the value format. A click builds a dialog from layout resources with one checkable
 * row per string choice. Tapping a row sets Value to the object choice at the same position,
 * dismisses the dialog, and raises SelectedItemChanged if the displayed text changed. The dialog
 * also holds a hidden free-form text box with a length limit, and the soft keyboard is shown and
 * hidden around it. The string and object choice lists must line up by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Views.InputMethods;

using Brimeto.OBVANEX.Dialog.Common;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class SubInspectionElement : StringElement, IDialogInterfaceOnCancelListener
    {
        private SubInspectionElementItem _value;
        private List<string> _stringChoices;
        private List<SubInspectionElementItem> _objectChoices;
        private Android.App.AlertDialog _pickListDialog;
        private string _valueFormatString = "{0} done";
        private int _otherMaximumLength = 50;
        private ScrollView _vScrollView;
		private RadioGroup _radioGroup;
        private EditText _freeFormText;
        private string _freeFormTextValue = string.Empty;
        public EventHandler SelectedItemChanged;

        private List<CheckedTextView> _checkedTextViews = new List<CheckedTextView>();


        public SubInspectionElement (String caption, String valueFormat, List<string> stringChoices, List<SubInspectionElementItem> objectChoices)
			: base(caption, InputTypes.None)
		{
			Selectable = true;
			
			_stringChoices = stringChoices;
			_objectChoices = objectChoices;
            _valueFormatString = valueFormat;
            // Running the Value setter here computes the initial text, so objectChoices must not
            // be null, or the LINQ Where call throws.
            Value = null;

		}

        /* When the item's value is changed, StringValue must also be updated, so the base method does not suffice.
         * This method is intended to be called after the element has been loaded.
         * */
        public override object Value
        {
		    get
            {
                return _value;
            }
            set
            {
                // Null is accepted; any other object that is not a SubInspectionElementItem throws
                // InvalidCastException.
                _value = (SubInspectionElementItem)value;
                StringValue = GetStringValue();
            }
        }

        /// <summary>
        /// Swaps both choice lists and refreshes the count text, leaving the chosen item as it is.
        /// </summary>
        public void ResetValues (List<string> stringChoices, List<SubInspectionElementItem> objectChoices)
        {
            _stringChoices = stringChoices;
            _objectChoices = objectChoices;
            StringValue = GetStringValue();
        }

        private string GetStringValue()
        {
            // The text counts only items whose Relationship is set: with format "{0} done" and
            // three such items, it reads "3 done".
            string showValue = null;
            /* Results for display */
            int actualCount = _objectChoices.Where(s => s.Relationship != null).Count();
            
            showValue = string.Format(_valueFormatString, actualCount);

            return showValue;
        }


        public override void OnViewClicked ()
		{
            // The dialog view is built again from the layout on every click, and references to its
            // parts are replaced each time.
            View dialogView = _resourceHelper.LoadLayout("list_dialoglayout");

            _vScrollView = dialogView.FindViewById<ScrollView>(_resourceHelper.GetViewId("vScrollView"));
            _radioGroup = dialogView.FindViewById<RadioGroup>(_resourceHelper.GetViewId("radioGroup"));
            _freeFormText = dialogView.FindViewById<EditText>(_resourceHelper.GetViewId("editText"));

            _freeFormText.EditorAction += freeFormText_EditorAction;

            // Caps the free-form text at _otherMaximumLength characters, 50 by default; a negative
            // limit adds no filter.
            if (_otherMaximumLength >= 0)
                _freeFormText.SetFilters(new IInputFilter[] {new InputFilterLengthFilter(_otherMaximumLength)});

            _freeFormText.Text = _freeFormTextValue;
            // Restores earlier text, but the box stays hidden until something makes it visible.
            _freeFormText.Visibility = ViewStates.Gone;

            AlertDialog.Builder builder = new AlertDialog.Builder(_context);

            builder.SetView(dialogView);
            builder.SetCancelable(true);
            builder.SetOnCancelListener (this);

            builder.SetTitle(Caption);
            // On the builder the later SetCancelable(false) wins, but the created dialog is made
            // cancelable again below, so Back still reaches OnCancel.
            builder.SetCancelable(false);

            AddRadioButtons();

            _pickListDialog = builder.Create();
            // AdjustResize shrinks the window when the keyboard opens, so the text box can be
            // scrolled into view.
            _pickListDialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
            _pickListDialog.SetCancelable(true);
            _pickListDialog.Show();
        }

        void freeFormText_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // The keyboard's Done action has the same effect as OK.
            if (e.ActionId == ImeAction.Done)
            {
                OnOK(this, EventArgs.Empty);
            }
                
        }

        private void ToggleSoftInputKeyboard(bool showKeyboard)
        {
            var imm = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
            if (showKeyboard)
            {
                // Forces the keyboard open, then waits 500 ms before scrolling the text box into
                // view and focusing it, giving the resized layout time to settle.
                imm.ToggleSoftInput(ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
                Handler handler = new Handler();
                handler.PostDelayed(() =>
                {
                    _vScrollView.ScrollTo(0, _freeFormText.Top);
                    _freeFormText.RequestFocus();
                    _freeFormText.SetCursorVisible(true);
                }, 500);
            }
            else
            {
                _freeFormText.SetCursorVisible(false);
                // Hides the keyboard only when an input method is currently attached to text.
                if (imm.IsAcceptingText)
                {
                    imm.HideSoftInputFromWindow(_freeFormText.WindowToken, HideSoftInputFlags.None);

                }
            }
        }

        public void OnCancel(IDialogInterface dialog)
        {
            // Clearing the reference makes later OK or row handlers skip Dismiss on a dialog that
            // has already been cancelled.
            _pickListDialog = null;
            ToggleSoftInputKeyboard(false);
        }

        private void OnOK(object sender, EventArgs e)
        {
            string origStringValue = this.StringValue;
            
            // any value changed, notify dialog.
            if (origStringValue != this.StringValue)
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, System.EventArgs.Empty);

            ToggleSoftInputKeyboard(false);

            // Dismisses at most once; the reference is cleared, so a repeat call does nothing.
            if (_pickListDialog != null)
            {
                _pickListDialog.Dismiss();
                _pickListDialog = null;
            }
           
        }

        private void AddRadioButtons()
        {
            // Clearing the list stops rows from an earlier opening from being cleared in
            // OnOtherClicked.
            _checkedTextViews.Clear();
            int id = 0;
            foreach (string choice in _stringChoices)
            {
                View checkedTextViewLayout = _resourceHelper.LoadLayout("list_checkedtextradio");
                CheckedTextView checkedTextView = checkedTextViewLayout.FindViewById<CheckedTextView>(_resourceHelper.GetViewId("checkedTextView"));

                // A row starts checked only when its text equals the current display text.
                checkedTextView.Checked = ((StringValue == choice) ? true : false);
                checkedTextView.Click += OnRadioClick;
                // The row id is its index among the string choices, which OnRadioClick uses to
                // pick the object choice at the same index.
                checkedTextView.Id = id++;
                checkedTextView.Text = choice;
                _radioGroup.AddView(checkedTextViewLayout);
                _checkedTextViews.Add(checkedTextView);
            }

          }

        /// <summary>
        /// Closes the dialog before changing the value, then compares the display text before and
        /// after to decide whether to notify.
        /// </summary>
        public void OnRadioClick(object sender, EventArgs args)
        {
            CheckedTextView v = (CheckedTextView)sender;
            
            v.Toggle();

            ToggleSoftInputKeyboard(false);
            if (_pickListDialog != null)
            {
                _pickListDialog.Dismiss();
                _pickListDialog = null;
            }

            _freeFormTextValue = string.Empty;
            
            string origStringValue  = this.StringValue;
            // Indexes the object choices by the row's position, so _objectChoices needs at least
            // as many items as _stringChoices, or this throws ArgumentOutOfRangeException.
            Value = _objectChoices[v.Id];
            
            // Let parent element know when element value is changed.
            if (origStringValue != this.StringValue)
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, System.EventArgs.Empty);
        }

        private void OnCheckboxClicked(object sender, EventArgs args)
        {
            CheckedTextView v = (CheckedTextView)sender;
            v.Toggle();
        }

        /// <summary>
        /// First unchecks every checked choice row; then, if the clicked view is not checked, it
        /// checks it, enables the free-form box with a hint and opens the keyboard.
        /// </summary>
        public void OnOtherClicked(object sender, EventArgs args)
        {
            // DE5376, clear any previously checked options
            foreach (CheckedTextView checkedTextView in _checkedTextViews.Where(
                checkedTextView => checkedTextView.Checked))
                checkedTextView.Toggle();

            CheckedTextView checkedTextViewOther = (CheckedTextView)sender;
            if (!checkedTextViewOther.Checked)
            {
                checkedTextViewOther.Toggle();
                if (checkedTextViewOther.Checked)
                {
                    _freeFormText.Enabled = true;
                    _freeFormText.Hint = "Please specify";
                    ToggleSoftInputKeyboard(true);
                
                }
                else
                {
                    _freeFormText.Enabled = false;
                    _freeFormText.Hint = "";
                    ToggleSoftInputKeyboard(false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _radioGroup = null;
                _freeFormText = null;
            }
        }
    }
}
