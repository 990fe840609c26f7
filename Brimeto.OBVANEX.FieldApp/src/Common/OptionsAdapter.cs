using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// Shows an OptionGroupList in a dialog's list: a heading per group and a checkable row per
    /// option. Tapping a row changes the list itself, which the dialog's OK then applies.
    /// </summary>
    public class OptionsAdapter : BaseAdapter<object>
    {
        private readonly Activity _context;
        private readonly OptionGroupList _options;
        /// <summary>
        /// Each group followed by its options; adapter positions index this list. Groups of 2 and 3
        /// options give 7 rows, with headings at 0 and 3.
        /// </summary>
        private readonly List<object> _rows = new List<object>();

        public OptionsAdapter(Activity context, OptionGroupList options)
        {
            _context = context;
            _options = options;
            foreach (var group in options)
            {
                _rows.Add(group);
                _rows.AddRange(group.Options);
            }
        }

        public override object this[int position]
        {
            get { return _rows[position]; }
        }

        public override int Count
        {
            get { return _rows.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int ViewTypeCount
        {
            // Headings are type 0 and options type 1, so a recycled view always comes back as the
            // right kind.
            get { return 2; }
        }

        public override int GetItemViewType(int position)
        {
            return _rows[position] is OptionGroup ? 0 : 1;
        }

        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            // Headings can't be tapped.
            return _rows[position] is Option;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var group = _rows[position] as OptionGroup;
            if (group != null)
            {
                var heading = convertView as TextView ?? new TextView(_context);
                heading.Text = group.Name;
                return heading;
            }

            var option = (Option)_rows[position];
            var row = convertView as CheckedTextView;
            if (row == null)
            {
                row = new CheckedTextView(_context);
                // Attached once, when the view is created. The row is read from Tag because the
                // view is reused for other positions.
                row.Click += (sender, e) =>
                {
                    var clicked = (Option)_rows[(int)((View)sender).Tag];
                    // The group applies the change to its options, then every row is drawn again.
                    GroupOf(clicked).Toggle(clicked);
                    NotifyDataSetChanged();
                };
            }
            // Set on every bind, so a reused view's click reaches the option it now shows.
            row.Tag = position;
            row.Text = option.Name;
            row.Checked = option.Selected;
            return row;
        }

        private OptionGroup GroupOf(Option option)
        {
            // The first group that holds the option.
            return _options.Find(g => g.Options.Contains(option));
        }
    }
}
