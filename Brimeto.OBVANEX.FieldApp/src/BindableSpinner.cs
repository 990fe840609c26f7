/*
 * Spinner that is set by string value and by a boolean visibility flag. It selects the adapter
 * item whose text matches the value, and it takes focus when it is shown.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Brimeto.OBVANEX.FieldApp.Common;

namespace Brimeto.OBVANEX.FieldApp
{
    public class BindableSpinner : Spinner
    {
        private string _selectedString;

        public BindableSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string SelectedString {
            get {
                return _selectedString;
            }
            set {
                _selectedString = value;

                // Checks every adapter item and does not stop at the first match, so if items
                // repeat, the last match is selected. If nothing matches, the current selection
                // stays.
                for (int i = 0; i < Adapter.Count; ++i)
                {
                    if (_selectedString.Equals((string)Adapter.GetItem(i)))
                    {
                        SetSelection(i);
                    }
                }
            }
        }

        public bool Visible {
            get {
                return Visibility == ViewStates.Visible;
            }
            set {
                // Hiding uses Gone, so the spinner also gives up its layout space.
                Visibility = value ? ViewStates.Visible : ViewStates.Gone;

                if(Visible)
                {
                    RequestFocus();
                }
            }
        }
    }
}
