/*
 * Text field whose error flag pulls focus to itself when it is set, so the user lands on the field
 * in error.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public class LoginEditText : EditText
    {
        private bool _inError;

        public LoginEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool InError {
            get {
                return _inError;
            }
            set {
                _inError = value;
                // Clearing the flag leaves focus where it is.
                if (_inError)
                {
                    RequestFocus();
                }
            }
        }
    }
}
