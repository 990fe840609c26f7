/*
 * Provides an EditText whose editor info never carries the NoEnterAction flag, so the keyboard
 * shows its action key even when the field is multi-line.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class EntryEditText : EditText
    {
        public EntryEditText(Context context) :
            base(context)
        {
        }

        public EntryEditText(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
        }

        public EntryEditText(Context context, IAttributeSet attrs, Int32 defStyle) :
            base(context, attrs, defStyle)
        {
        }

        public override IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
        {
            IInputConnection result = base.OnCreateInputConnection(outAttrs);
            // The flag is cleared after the base call because the base method fills outAttrs, and
            // for multi-line text it sets this flag.
            outAttrs.ImeOptions &= ~ImeFlags.NoEnterAction;
            return result;
        }
    }
}
