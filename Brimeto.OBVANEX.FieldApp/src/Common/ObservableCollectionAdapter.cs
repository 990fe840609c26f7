using System.Collections.ObjectModel;
using Android.App;
using Android.Views;
using Android.Widget;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// A list adapter over an observable collection: the list is redrawn when the collection
    /// changes, while its activity lives. Subclasses name each row's layout and fill the row's views.
    /// </summary>
    public abstract class ObservableCollectionAdapter<T> : BaseAdapter<T>
    {
        private readonly Activity _context;
        private readonly ObservableCollection<T> _items;

        protected ObservableCollectionAdapter(Activity context, ObservableCollection<T> items)
        {
            _context = context;
            _items = items;
            _items.CollectionChanged += Items_CollectionChanged;
        }

        /// <summary>
        /// The collection outlives the screen: once its activity is gone, the adapter stops
        /// following it.
        /// </summary>
        private void Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_context.IsDestroyed)
            {
                _items.CollectionChanged -= Items_CollectionChanged;
                return;
            }
            NotifyDataSetChanged();
        }

        public override T this[int position]
        {
            get { return _items[position]; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? _context.LayoutInflater.Inflate(GetResourceId(position), parent, false);
            PrepareView(position, _items[position], view);
            return view;
        }

        /// <summary>
        /// The layout of the row at position.
        /// </summary>
        protected abstract int GetResourceId(int position);

        protected abstract void PrepareView(int position, T item, View view);
    }
}
