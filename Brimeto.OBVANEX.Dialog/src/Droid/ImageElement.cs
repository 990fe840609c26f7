/*
 * Shows image items as a grid of fixed-size thumbnail bitmaps, keeping a bitmap list parallel to
 * Items. When multiple images are allowed and at least one item exists, the list also holds a
 * trailing "new photo" tile. The nested adapter holds that same list by reference, so each add,
 * update or removal changes _bitmaps and Items together, then calls NotifyDataSetChanged. The
 * adapter also sizes the grid height from the screen width. A grid click records the position and
 * whether the tile was hit, then raises ImageItemClicked; AddOrUpdateItem and RemoveSelectedImage
 * then act on that recorded selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using TerraFlex.Resources;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.Dialog.Common;
using AView = Android.Views.View;

namespace Brimeto.OBVANEX.Dialog.Droid
{
    /// <summary>
    /// Element for grid view of images
    /// </summary>
    public class ImageElement : Element, AdapterView.IOnItemClickListener
    {
        #region Fields

        private const int roundPx = 12; // for rounded corners
        /// <summary>
        /// Cell sizes in density-independent units; the constructor and the adapter multiply them
        /// by the display density to get pixels.
        /// </summary>
        public static int ImageGridViewColumnWidth = 60;
        public static int ImageGridViewRowHeight = 60;
        public static int ImageGridVerticalSpacing = 10;

        /// <summary>
        /// The constructor overwrites these with the cell size in pixels, for example 60 * density
        /// 2.0 = 120.
        /// </summary>
        private int dimx = 44; // Downloading placeholder image size
        private int dimy = 44; // Downloading placeholder image size

        private object _value;
        private View _underlineView;
        private GridView _imageGridView;
        private View _spacingView;
        private TextView _label;
        private bool _allowMultipleImages;
        private ImageAdapter _imageAdapter;
        /// <summary>
        /// Entry i is the thumbnail for Items[i], plus the trailing tile in multi-image mode; the
        /// adapter reads this same instance.
        /// </summary>
        private List<Bitmap> _bitmaps = new List<Bitmap>();
        #endregion

        /// <summary>
        /// NewPhotoBitmap is scaled into the trailing add tile, and DownloadBitmap is drawn centred
        /// in the placeholder for items not yet downloaded.
        /// </summary>
        public static Bitmap NewPhotoBitmap { get; set; }
        public static Bitmap DownloadBitmap { get; set; }

        public ImageElement(string caption, List<ImageElementItem> items, bool allowMultipleImages)
            : base(caption, DroidResources.ElementLayout.imagegridviewelement)
        {
            var context = global::Android.App.Application.Context;

            dimx = (int)(ImageGridViewColumnWidth * context.Resources.DisplayMetrics.Density);
            dimy = (int)(ImageGridViewRowHeight * context.Resources.DisplayMetrics.Density);

            _allowMultipleImages = allowMultipleImages;
            // A null list becomes an empty one, and Items has a private setter used only here, so
            // Items is not null after construction.
            if (items != null)
            {
                Items = items;
            }
            else
            {
                Items = new List<ImageElementItem>();
            }
            // The adapter has no context or bitmaps until CreateView calls SetAdapter, so its
            // Count is 0 until then.
            _imageAdapter = new ImageAdapter();
        }

        public override object Value
        {
            get { return _value; }
            set
            {
                // The bitmaps are rebuilt from Items, not from the assigned value; clearing
                // _gridViewExpanded makes the adapter recompute the grid height on its next
                // GetView.
                _value = value;
                CreateBitmaps();
                if (_imageAdapter != null)
                {
                    _imageAdapter._gridViewExpanded = false;
                    _imageAdapter.NotifyDataSetChanged();
                }
                OnValueChanged();
            }
        }
        public List<ImageElementItem> Items { get; private set; }
        /// <summary>
        /// Holds the grid position of the last click, is 0 before any click, and is set to -1 by a
        /// removal; AddOrUpdateItem uses it to choose between replacing and adding.
        /// </summary>
        public int SelectedIndex { get; private set; }
        public ImageElementItem SelectedItem
        {
            get
            {
                // The add tile's position is one past the last item, so it has no matching item.
                if (AddNewPhoto)
                {
                    return null;
                }
                // SelectedIndex can be -1 after a removal, in which case no item is selected.
                if (Items != null && Items.Count > 0 && SelectedIndex >= 0)
                {
                    return Items[SelectedIndex];
                }
                return null;
            }
        }

        public bool AddNewPhoto { get; private set; }
        public event EventHandler OnViewResize;
        public delegate void ImageItemEventHandler(ImageElement imageElement);
        public ImageItemEventHandler ImageItemClicked;

        public void ImageDownloaded(ImageElementItem item)
        {
            // Items no longer in the list are ignored; otherwise the placeholder at the same index
            // is replaced by the real thumbnail.
            int index = Items.IndexOf(item);
            if (index != -1)
            {
                UpdateItem(item, index);
            }
        }

        private void CreateBitmaps()
        {
            // Every old bitmap is recycled before the list is rebuilt.
            foreach (var bitmap in _bitmaps)
            {
                bitmap.Recycle();
            }
            _bitmaps.Clear();
            foreach (ImageElementItem item in Items)
            {
                _bitmaps.Add(GetBitmap(item));
            }
            // With no items the tile is left out, and SetVisibilities then hides the whole grid.
            if (Items.Count > 0 && _allowMultipleImages)
            {
                _bitmaps.Add(Scale(NewPhotoBitmap)); // the getter should never be null
            }
        }

        public bool AllowMultipleImages
        {
            get
            {
                return _allowMultipleImages;
            }
            set
            {
                _allowMultipleImages = value;
            }
        }

        private Bitmap MakeEmpty()
        {
            // A blank cell-sized bitmap, used when no source image is available.
            return Bitmap.CreateBitmap(dimx, dimy, Bitmap.Config.Argb4444);
        }

        private Bitmap Scale(Bitmap source)
        {
            if (source == null)
            {
                return MakeEmpty();
            }
            return Bitmap.CreateScaledBitmap(source, dimx, dimy, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // _bitmaps becomes null here, so no bitmap operation may run on this element after
                // disposal.
                foreach (var bitmap in _bitmaps)
                {
                    bitmap.Recycle();
                }
                _bitmaps = null;
                _underlineView = null;
                _imageGridView = null;
                _spacingView = null;
            }
            base.Dispose(disposing);
        }

        public override void CreateView(Context context)
        {
            // Bitmaps are rebuilt on each view creation, and the adapter is bound to this same
            // list instance.
            CreateBitmaps();
            View = DroidResources.LoadImageGridViewLayout(context, LayoutId, out _label, out _underlineView, out _imageGridView, out _spacingView);
            Label = _label;
            _imageGridView.OnItemClickListener = this;
            _imageAdapter.SetAdapter(context, _bitmaps);
            _imageGridView.Adapter = _imageAdapter;
            if (_bitmaps.Count > 0)
            {
                // Forces a height recalculation for the new grid view.
                _imageAdapter._gridViewExpanded = false;
                _imageAdapter.NotifyDataSetChanged();
            }
            SetVisibilities();
            // A disabled grid takes no item clicks while read-only.
            _imageGridView.Enabled = !ReadOnly;
            SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
        }

        protected override void OnViewNulled()
        {
            // _label is kept here, which is why ReadOnly also checks View before recoloring it.
            _underlineView = null;
            _imageGridView = null;
            _spacingView = null;
        }

        private void SetVisibilities()
        {
            // With no bitmaps, the underline, grid and spacing are removed from layout so only the
            // label remains.
            if (_bitmaps.Count > 0)
            {
                _underlineView.Visibility = ViewStates.Visible;
                _imageGridView.Visibility = ViewStates.Visible;
                _spacingView.Visibility = ViewStates.Visible;
            }
            else
            {
                _underlineView.Visibility = ViewStates.Gone;
                _imageGridView.Visibility = ViewStates.Gone;
                _spacingView.Visibility = ViewStates.Gone;
            }
            // Asks the parent to measure again after the visibility changes.
            View.RequestLayout();
        }

        public void AddOrUpdateItem(ImageElementItem item)
        {
            // Example: with three items the add tile is at position 3, so clicking it leaves
            // SelectedIndex == Items.Count and this falls through to AddItem; -1 after a removal
            // also adds. In single-image mode, an existing bitmap is replaced at index 0.
            if (_allowMultipleImages && SelectedIndex >= 0 && SelectedIndex < Items.Count) // if num(0) <= selectedIndex < num(increased after add)
            {
                UpdateItem(item, SelectedIndex);
            }
            else if (!_allowMultipleImages && _bitmaps.Count == 1)
            {
                UpdateItem(item, 0);
            }
            else
            {
                AddItem(item);
            }
            OnValueChanged();
        }

        private void UpdateItem(ImageElementItem item, int index)
        {
            // The index must be valid in both lists; the cell count does not change, so
            // OnViewResize is not raised.
            _bitmaps[index].Recycle();
            _bitmaps[index] = GetBitmap(item);
            Items[index] = item;
            if (_imageAdapter != null)
            {
                _imageAdapter.NotifyDataSetChanged();
            }
        }

        private void AddItem(ImageElementItem item)
        {
            Log.Instance.InfoFormat("Adding imageItem");
            if (item != null && !string.IsNullOrEmpty(item.FileName))
            {
                Log.Instance.InfoFormat("Adding imageItem: {0}", item.FileName);
            }
            Items.Add(item);
            if (_allowMultipleImages)
            {
                // An empty bitmap list means there is no tile yet, so the first item brings the
                // tile with it.
                if (_bitmaps.Count == 0) // first item
                {
                    _bitmaps.Add(GetBitmap(item));
                    _bitmaps.Add(Scale(NewPhotoBitmap)); // the getter should never be null
                }
                else
                {
                    // Inserting before the last entry keeps the tile at the end, for example
                    // [A,B,+] becomes [A,B,C,+].
                    _bitmaps.Insert(_bitmaps.Count - 1, GetBitmap(item));
                }
            }
            else
            {
                _bitmaps.Add(GetBitmap(item));
            }
            if (_imageAdapter != null)
            {
                // Resetting expansion lets the grid grow a row if needed, and OnViewResize lets
                // the host measure the element again.
                _imageAdapter._gridViewExpanded = false;
                _imageAdapter.NotifyDataSetChanged();
                SetVisibilities();
            }
            if (OnViewResize != null)
            {
                OnViewResize(this, EventArgs.Empty);
            }
        }

        public void OnItemClick(AdapterView a, AView v, int position, long id)
        {
            // The tap is forwarded to the element's own view as a click before the selection is
            // recorded.
            this.View.PerformClick();
            SelectedIndex = position;
            // Example: with two items the bitmaps are [A,B,+], so position 2 is the add tile and
            // AddNewPhoto becomes true.
            if (position == _bitmaps.Count - 1 && _allowMultipleImages)
            {
                AddNewPhoto = true;
            }
            else
            {
                AddNewPhoto = false;
            }
            if (ImageItemClicked != null)
            {
                ImageItemClicked(this);
            }
        }

        public void RemoveSelectedImage()
        {
            if (_allowMultipleImages)
            {
                // Example: removing A from [A,+] empties Items, so the tile at index 0 is then
                // removed as well.
                if (SelectedIndex >= 0 && SelectedIndex < _bitmaps.Count - 1) // can't remove "add photo" bitmap
                {
                    _bitmaps[SelectedIndex].Recycle();
                    _bitmaps.RemoveAt(SelectedIndex);
                    Items.RemoveAt(SelectedIndex);
                    if (Items.Count == 0)
                    {
                        // if goes to zero, remove the add photos image as well
                        _bitmaps[0].Recycle();
                        _bitmaps.RemoveAt(0);
                    }
                    _imageAdapter._gridViewExpanded = false;
                    SelectedIndex = -1;
                }
            }
            else
            {
                // Single-image mode removes the first item and its bitmap.
                _bitmaps[0].Recycle();
                _bitmaps.RemoveAt(0);
                Items.RemoveAt(0);
                _imageAdapter._gridViewExpanded = false;
                SelectedIndex = -1;
            }
            if (Items.Count == 0)
            {
                // to fix issue where, after 3 columns and 4 rows were shown, removal would put us to 3 rows and 1 column -> 2 rows and 1 column, causing extra vertical
                // by taking back to it's initial state of 1 row and 1 column, before it's recalculated
                ViewGroup.LayoutParams lp = _imageGridView.LayoutParameters;
                lp.Height = 0;
                lp.Height = ViewGroup.LayoutParams.WrapContent;
            }
            // These steps and OnValueChanged run even when the multi-image branch removed nothing,
            // such as when the add tile was selected.
            _imageAdapter.NotifyDataSetChanged();
            SetVisibilities();
            if (OnViewResize != null)
            {
                OnViewResize(this, EventArgs.Empty);
            }
            OnValueChanged();
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                if (_label != null && View != null)
                {
                    SetTextReadOnlyColor(_label, _resourceHelper.GetColor("dialoglist_label_textcolor"));
                }
                // Matches CreateView: a read-only element's grid does not respond to clicks.
                if (_imageGridView != null)
                {
                    _imageGridView.Enabled = !value;
                }
            }
        }

        #region Bitmap

        private Bitmap GetBitmap(ImageElementItem item)
        {
            // Items awaiting download get a placeholder. Others get a cached thumbnail scaled to
            // the cell size; a missing file is only logged, and Scale falls back to a blank bitmap
            // if the thumbnail is null.
            if (item.ImageNeedsDownloading)
            {
                return GetDownloadPlaceholderBitmap();
            }
            else
            {
                if (!File.Exists(item.FileName))
                {
                    Log.Instance.InfoFormat("ImageItem does not exists at {0}", item.FileName);
                }
                return Scale(ThumbnailCache.Instance.GetThumbnail(ThumbnailType.ImageElement, item.FileName));
            }
        }

        private Bitmap GetDownloadPlaceholderBitmap()
        {
            float density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
            // A white cell with a 2dp dark-gray border and DownloadBitmap centred; for example, a
            // 120-pixel cell with a 48-pixel icon gives an offset of 36.
            Bitmap bitmap = Bitmap.CreateBitmap(dimx, dimy, Bitmap.Config.Argb4444);
            Canvas canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.White);
            Paint paint = new Paint
            {
                Color = Color.DarkGray,
                StrokeWidth = density * 2f
            };
            paint.SetStyle(Paint.Style.Stroke);
            canvas.DrawRect(0, 0, dimx, dimy, paint);

            // draw downloading picture
            int middleX = (dimx - DownloadBitmap.Width) / 2;
            int middleY = (dimy - DownloadBitmap.Height) / 2;
            canvas.DrawBitmap(DownloadBitmap, middleX, middleY, paint);

            return bitmap;
        }

        #endregion

        #region ImageAdapter

        /// <summary>
        /// Adapter for image bitmaps
        /// </summary>
        private class ImageAdapter : BaseAdapter
        {
            private Context _context;
            /// <summary>
            /// Because this is the parent's list instance, the parent's changes appear here once
            /// NotifyDataSetChanged is called.
            /// </summary>
            private List<Bitmap> _bitmaps; // a reference to the parent class's bitmap list, is set everytime a bitmap is added
            /// <summary>
            /// False makes the next GetView recalculate the grid height even when the width is
            /// unchanged.
            /// </summary>
            public bool _gridViewExpanded;
            /// <summary>
            /// -1 means no width has been measured yet, so the first check always sees a change.
            /// </summary>
            private int _availableWidth = -1;

            public ImageAdapter()
            {
            }

            public void SetAdapter(Context context, List<Bitmap> bitmaps)
            {
                _context = context;
                _bitmaps = bitmaps;
            }

            public override int Count
            {
                get
                {
                    int count = 0;
                    if (_bitmaps != null)
                    {
                        count = _bitmaps.Count;
                    }
                    return count;
                }
            }

            public override long GetItemId(int position)
            {
                    return position;
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent)
            {
                ImageView imageView = null;
                GridView gridView = (GridView)parent;
                // convertView is ignored: each call builds a new ImageView sized to the bitmap's
                // pixel size and then rechecks the grid height.
                if (_bitmaps != null && _bitmaps.Count > 0)
                {
                    imageView = new ImageView(_context);
                    Bitmap bitmap = _bitmaps[position];
                    imageView.LayoutParameters = new AbsListView.LayoutParams(bitmap.Width, bitmap.Height);
                    imageView.SetImageBitmap(bitmap);

                    imageView.SetScaleType(ImageView.ScaleType.CenterCrop);

                    ExpandGridView(gridView);
                }

                return imageView;
            }

            private void ExpandGridView(GridView gridView)
            {
                float density = global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
                int differenceFromPageView = (int)(20 * density);
                int differenceFromRightMargin = (int)(30 * density);
                int availableWidth = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels
                                            - differenceFromPageView - differenceFromRightMargin;
                if ((availableWidth != _availableWidth && availableWidth > 0) || !_gridViewExpanded) // when image added/removed, notifydatasetchanged is called
                {
                    // but wrap_content stays as it is, avoided invoking this method until available width changes
                    // if size is now shortened/increased, it expands properly, moreoever also called the very first time(gridview._gridViewExpanded)
                    if (gridView.ChildCount > 0)
                    {
                        int differenceFromGap = (int)(5 * density);
                        int viewWidth = (int)(ImageGridViewColumnWidth * density);
                        // Example at density 2 on a 1080-pixel screen: available width 980, gap
                        // 10, cell 120, giving 970 / 130 = 7 columns; 8 bitmaps give 2 rows and a
                        // height of 140 * 2 - 20 = 260, while 7 bitmaps give exactly 1 row.
                        int numOfColumns = (availableWidth - differenceFromGap) / (differenceFromGap + viewWidth);
                        int rows = _bitmaps.Count / numOfColumns + 1;
                        if (_bitmaps.Count % numOfColumns == 0)
                        {
                            rows--;
                        }
                        int vSpacing = (int)(10 * density);
                        int viewHeight = (int)(ImageGridViewRowHeight * density);
                        ViewGroup.LayoutParams lp = gridView.LayoutParameters;
                        lp.Height = ((vSpacing + viewHeight) * rows) - vSpacing;
                        gridView.LayoutParameters = lp;
                        _gridViewExpanded = true;
                        _availableWidth = availableWidth;
                    }
                }
            }
        }

        #endregion
    }
}
