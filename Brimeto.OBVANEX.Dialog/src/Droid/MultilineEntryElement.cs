/*
 * An entry element whose edit box shows a fixed number of text lines, four by default. CreateView
 * loads the multiline layout, then fills the box from StringValue.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TerraFlex.Resources;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    public class MultilineEntryElement : EntryElement
    {
        public int Lines { get; set; }

        public MultilineEntryElement(string caption, string value)
            : base (caption, value, DroidResources.ElementLayout.multilineentryelement)
        {
            this.Lines = 4;
        }

        public override void CreateView(Context context)
        {
            TextView label;
            View = DroidResources.LoadMultilineEntryElementLayout(context, this.LayoutId, out label, out _editText);
            // Lines is read only here, so changing it later does not resize an existing view.
            _editText.SetLines(Lines);
            _editText.Text = StringValue;
            if (label != null) label.Text = this.Caption;
        }
    }
}
