/*
 * Binds one editable text row to a string kept in _stringValue, which exists before and apart from
 * any view. CreateView loads the row through DroidResources.LoadStringEntryLayout, sets the
 * EditText up for the chosen EntryType and routes its text, focus, click and editor action events
 * back here. Writes to StringValue push the value into the box and raise OnValueChanged only on a
 * real change. Typed text reaches Value only through the Done action. ApplyUnits shows or strips
 * the hint as a unit suffix depending on focus, and the Next action walks NextElement links past
 * read-only entries.
 */
using System.Globalization;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views.InputMethods;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class EntryElement : Element, TextView.IOnEditorActionListener
    {
        private Type _entryType = Type.Text;
        /// <summary>
        /// Zero or less turns off the check in TextChanged; the default of -1 means no limit.
        /// </summary>
        public int MaxLength = -1;
        private TextView _label;
        protected EditText _editText;
        private string _stringValue;
        private Color _labelColor;
        private Color _editColor;

        public enum NumericFormat
        {
            General,
            Angle,
            Area,
            Length
        };

        public enum Type
        {
            Email,
            Numeric,
            Password,
            Text
        };

        /// <summary>
        /// Raised at the end of OnFocusChange, after units and layout are handled, with this
        /// element as sender instead of the EditText.
        /// </summary>
        public System.EventHandler<Android.Views.View.FocusChangeEventArgs> FocusChange;
        public EditText EditText
        {
            get
            {
                return _editText;
            }
        }

        public EntryElement(string caption)
            : this(caption, null)
        {
        }

        public EntryElement(string caption, string value)
            : this(caption, value, (int)DroidResources.ElementLayout.dialog_textfieldbelowellipsis)
        {
        }

        /// <summary>
        /// With a null value, Value turns it into an empty string. Because null differs from empty,
        /// OnValueChanged fires during construction. A non-null value equals _stringValue and
        /// raises nothing. No view exists yet, so only the field changes.
        /// </summary>
        public EntryElement(string caption, string value, int layoutId)
            : base(caption, layoutId)
        {
            _stringValue = value;
            Value = _stringValue;
        }

        public EntryElement(string caption, string value, DroidResources.ElementLayout layout)
            : this(caption, value, (int)layout)
        {
        }

        /// <summary>
        /// Any type other than Text switches LayoutId to dialog_textfieldbelow, and setting Text
        /// again leaves LayoutId as it is. CreateView reads LayoutId, so set this before the view
        /// is created.
        /// </summary>
        public Type EntryType
        {
            get
            {
                return _entryType;
            }
            set
            {
                _entryType = value;
                // Only Text will work with Ellisis in Layout Text box so switch if not text
                if (_entryType != Type.Text) LayoutId = (int)DroidResources.ElementLayout.dialog_textfieldbelow;
            }
        }

        public NumericFormat NumberType { get; set; }

        public string Hint { get; set; }

        public object NumericDetails { get; set; }

        /// <summary>
        /// Null becomes an empty string. Any other object is cast to string, which throws
        /// InvalidCastException for a non-string.
        /// </summary>
        public override object Value
        {
            get
            {
                return StringValue;
            }
            set
            {
                if (value == null)
                {
                    StringValue = string.Empty;
                }
                else
                    StringValue = (string)value;
            }
        }

        /// <summary>
        /// Returns the stored value, not the box contents, so a unit suffix or unconfirmed typing
        /// is not included.
        /// </summary>
        public string ControlText {
            get { return StringValue; }
        }

        public string StringValue
        {
            get
            {
                return _stringValue;
            }
            set
            {
                // refresh is taken before the assignment, so OnValueChanged fires only on change.
                // The box is rewritten either way. With Length format and hint m, StringValue 12
                // shows as "12 m" while unfocused, but StringValue stays 12.
                var refresh = _stringValue != value;
                _stringValue = value;
                if (_editText != null)
                {
                    _editText.Text = _stringValue;
                    ApplyUnits();
                }

                if (refresh)
                    OnValueChanged();
            }
        }

        public void SetImeAction(ImeAction action)
        {
            if (_editText != null)
                _editText.ImeOptions = action;
        }

        /// <summary>
        /// Text entries are made visible and laid out again first. The cursor then goes to the end
        /// of the text, and DialogListFragment shows the keyboard for this box.
        /// </summary>
        public void RequestFocus()
        {
            if (_editText == null) return;

            if (EntryType == Type.Text)
            {
                _editText.Visibility = Android.Views.ViewStates.Visible;
                View.RequestLayout();
            }
            
            _editText.RequestFocus();
            _editText.SetSelection(_editText.Text.Length);
            this.DialogListFragment.ShowKeyboard(_editText);
        }

        public override void CreateView(Android.Content.Context context)
        {
            View = DroidResources.LoadStringEntryLayout(context, LayoutId, out _label, out _editText);

            _labelColor = _resourceHelper.GetColor("dialoglist_label_textcolor");
            _editColor = _resourceHelper.GetColor("dialoglist_editable_textcolor");

            if (_label != null)
            {
                SetTextReadOnlyColor(_label, _labelColor);
                Label = _label;
            }

            // The same hint is used as the unit suffix in ApplyUnits; here it is shown in italics
            // through an HTML i tag.
            _editText.HintFormatted = Html.FromHtml("<i>" + Hint + "</i>");
            _editText.FocusChange += OnFocusChange;
            _editText.Tag = this;
            _editText.Text = StringValue;
            _editText.Enabled = !ReadOnly;

            _editText.TextChanged += TextChanged;

            if (_editText != null)
            {
                _editText.Click += OnTextValueClick;
                SetTextReadOnlyColor(_editText, _editColor);
            }

            SetTextReadOnlyColor(_editText, _editColor);
            ApplyUnits();

            switch (EntryType)
            {
                case Type.Email:
                    _editText.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
                    break;
                case Type.Numeric:
                    _editText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
                    // When the culture's decimal separator is not a dot, a DigitsKeyListener
                    // limits input to minus, digits and that separator, so a comma culture allows
                    // -0123456789 plus the comma.
                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
                    {
                        var separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        _editText.KeyListener = DigitsKeyListener.GetInstance(("-0123456789" + separator));                        
                    }
                    break;
                case Type.Password:
                    _editText.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    // Password input types switch the box to a monospace font, so the default
                    // typeface is set again afterwards.
                    _editText.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
                    break;
                case Type.Text:
                    _editText.InputType = InputTypes.ClassText | InputTypes.TextFlagCapSentences | InputTypes.TextFlagMultiLine;
                    _editText.SetSingleLine(false);
                    break;
            }
            _editText.SetOnEditorActionListener(this);
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = _editText.Text;

            // Trims only when the change added characters and the text now exceeds MaxLength. For
            // a one-character insert, each branch removes exactly the character just typed. With
            // MaxLength 5, typing x after abcde gives Start 5 and AfterCount 1. Since 5 + 1 equals
            // the length 6, the text returns to abcde with the cursor at 5. Setting Text raises
            // this handler again, but that change shrinks the text, so it stops.
            if (MaxLength > 0 && ((e.BeforeCount < e.AfterCount) && text.Length > MaxLength)) {
                // Handle edit from right hand side edge of the string first
                if (e.Start + e.AfterCount == text.Length)
                {
                    _editText.Text = text.Substring(0,text.Length-1);
                } else if (e.Start == 0)  {
                    _editText.Text = text.Substring(1, text.Length - 1);
                }
                else {
                    _editText.Text = text.Substring(0, e.Start) + text.Substring(e.Start+1);
                }
                _editText.SetSelection(e.Start);
            }
           
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            // Works before the view exists: the base value is stored first, and colours and
            // Enabled are updated only for widgets already created. CreateView applies ReadOnly
            // itself when it builds them.
            set
            {
                base.ReadOnly = value;
                if (_label != null)
                {
                    SetTextReadOnlyColor(_label, _labelColor);
                }
                if (_editText != null)
                {
                    SetTextReadOnlyColor(_editText, _editColor);
                    _editText.Enabled = !value;
                }
            }
        }

        /// <summary>
        /// Dropping the widget references makes StringValue, SetImeAction, RequestFocus and
        /// ReadOnly skip UI work until CreateView runs again.
        /// </summary>
        protected override void OnViewNulled()
        {
            _label = null;
            _editText = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _label = null;
                _editText = null;
            }
        }

        /// <summary>
        /// Done copies the box text into Value, which raises OnValueChanged if it differs, and
        /// returns false so the framework's default handling for the action still runs. Next moves
        /// focus and returns true to consume the action. Other actions are left unhandled.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, Android.Views.KeyEvent eventArg)
        {
            switch (actionId)
            {
                case ImeAction.Done:
                    Value = v.Text;
                    break;

                case ImeAction.Next:
                    SelectNextElement();
                    return true;
            }

            return false;
        }

        public void OnFocusChange(object sender, Android.Views.View.FocusChangeEventArgs args)
        {
            // On gaining focus this strips the unit so the bare number can be edited, and on
            // losing focus it puts the unit back.
            ApplyUnits();
            // Forces a layout when focus changes so that text in Text Entry controls can have ellisis applied if no focus
            if (this.EntryType == Type.Text && !args.HasFocus)
            {
                View.RequestLayout();
            }
            if (FocusChange != null)
                FocusChange(this, args);
        }

        private void ApplyUnits()
        {
            // Only numeric entries with a non-General format and with both a hint and text are
            // touched. The hint is removed and the text trimmed, then the hint is added back while
            // unfocused. Length and Area get a space before it and Angle does not, so hint deg
            // turns 30 into 30deg.
            if (EntryType != Type.Numeric || NumberType == NumericFormat.General || string.IsNullOrEmpty(_editText.Hint) || string.IsNullOrEmpty(_editText.Text)) return;

            _editText.Text = _editText.Text.Replace(_editText.Hint, "").Trim();
            if (!_editText.IsFocused) 
            {
                if (NumberType == NumericFormat.Length || NumberType == NumericFormat.Area)
                {
                    _editText.Text += " ";
                }
                _editText.Text += _editText.Hint;
            }
        }

        private void OnTextValueClick(object sender, System.EventArgs e)
        {
            RequestFocus();
        }

        /// <summary>
        /// Clears the fragment's focused entry, then follows NextElement. A read-only EntryElement
        /// passes the request on by recursion, and an editable one takes focus and becomes
        /// ActiveElement. A null next element, or one that is not an EntryElement, ends the walk
        /// with nothing focused.
        /// </summary>
        void SelectNextElement()
        {
            DialogListFragment.ClearFocusedEntryElement();
            if (NextElement == null) return;

            var entryElem = NextElement as EntryElement;
            if (entryElem != null)
            {
                // Skip read-only entry elements
                if (entryElem.ReadOnly)
                {
                    entryElem.SelectNextElement();
                    return;
                }
                entryElem.RequestFocus();
                DialogListFragment.ActiveElement = NextElement;
            }
        }
    }
}
