/*
 * Shows the projects as a vertically snapping list of 16:9 cards over a blurred background image.
 * EfficientAdapter binds the items and either pre-decodes every project image or decodes per row;
 * OnActivityCreated picks between these from a rough free-memory estimate. ListView3d draws each
 * row from its drawing cache, shrunk and darkened by its distance from the top. When scrolling
 * stops it snaps to the nearest row and raises StatsChanged with the snapped index. The fragment
 * then decodes that project's blur image and crossfades the background to it. Tapping a row
 * scrolls it to the top, then selects it and navigates back.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;
using System;
using System.Collections.Generic;
using Android.Util;
using Debug = Android.OS.Debug;
using Resource = Android.Resource;
using LayoutInflater = Android.Views.LayoutInflater;
using Brimeto.OBVANEX.FieldApp.Common;
using SectionIndexer = Android.Widget.ISectionIndexer;
using TerraFlex.Resources;
using Brimeto.OBVANEX.Resources;

namespace Brimeto.OBVANEX.FieldApp
{
    public class ProjectListViewFragment : FragmentBase<ProjectListViewModel>
    {
        #region Fields

        private ListView _list;
        private ImageView _background;
        /// <summary>
        /// Shared drawable from resources. Every place that is about to recycle a bitmap compares
        /// against it by reference, so this one is never recycled.
        /// </summary>
        private BitmapDrawable _defaultBlurImage;
        /// <summary>
        /// Drawable to show once the current fade-out finishes; it can already differ from what the
        /// background displays.
        /// </summary>
        private BitmapDrawable _current;
        private Animation _fadeIn;
        private Animation _fadeOut;
        private bool _cacheBitmaps;
        private bool _usingDefaultImage;
        /// <summary>
        /// Set while a tapped row is being scrolled to the top, and blocks further taps until
        /// CancelSelection clears it.
        /// </summary>
        private bool _clicked;
        private TimerTask _closeTask;

        #endregion

        #region Lifecycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(TerraFlex.Resources.Resource.Layout.ProjectListViewFragment, container, false);

            _list = view.FindViewById<ListView>(TerraFlex.Resources.Resource.Id.list);
            _background = view.FindViewById<ImageView>(TerraFlex.Resources.Resource.Id.background);

            _fadeIn = AnimationUtils.LoadAnimation(Activity, TerraFlex.Resources.Resource.Animation.fade_in);
            _fadeOut = AnimationUtils.LoadAnimation(Activity, TerraFlex.Resources.Resource.Animation.fade_out);
            _fadeIn.Duration = 200;
            _fadeOut.Duration = 200;

            // The new background is swapped in, and the old bitmap recycled, only when the
            // fade-out ends.
            _fadeOut.AnimationEnd += FadeOut_AnimationEnd;

            _defaultBlurImage = (BitmapDrawable)Resources.GetDrawable(TerraFlex.Resources.Resource.Drawable.image);
            return view;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Rough headroom in megabytes: the largest heap the runtime allows minus the current
            // native heap size. Bitmaps are cached up front only if this exceeds the project count
            // plus one. For example, 40 projects with a 128 MB maximum and 20 MB native gives 108
            // > 41, so bitmaps are cached.
            var nativeHeap = Debug.NativeHeapSize / 1048576.0;
            var maxHeap = Runtime.GetRuntime().MaxMemory() / 1048576.0;
            var memory = maxHeap - nativeHeap;

            _cacheBitmaps = ViewModel.ProjectList.Count + 1 < memory;

            // Only the first call creates the adapter and attaches the handlers, so a later call
            // does not attach them twice.
            if (_list.Adapter == null)
            {
                // ListView3d appends padding rows on its first layout, so at this point the
                // adapter sees only the real projects.
                _list.Adapter = new EfficientAdapter(Activity, ViewModel.ProjectList, ApplicationController.Instance.Edition.SupportsJobs, _cacheBitmaps);
                _list.ItemClick += ProjectListViewFragment_ItemClick;
                ((ListView3d)_list).StatsChanged += ProjectListViewFragment_StatsChanged;
            }

            // With a current project set, the background starts from the blur image of list item
            // 0, so the list must not be empty in that case; without a current project the default
            // image is used.
            if (ApplicationController.Instance.DataManager.CurrentProject != null)
            {
                var image = ViewModel.ProjectList[0].BlurImage;
                if (image == null)
                {
                    _current = _defaultBlurImage;
                    _usingDefaultImage = true;
                }
                else
                {
                    _current = new BitmapDrawable(BitmapFactory.DecodeByteArray(image, 0, image.Length));
                    _usingDefaultImage = false;
                }

                _background.SetImageDrawable(_current);
            }
            else
            {
                _current = _defaultBlurImage;
                _usingDefaultImage = true;
                _background.SetImageDrawable(_current);
            }

        }

        /// <summary>
        /// Called by the hosting activity before it navigates. Stops a pending delayed selection,
        /// if any, and allows taps again.
        /// </summary>
        public void CancelSelection()
        {
            if (_closeTask != null)
                _closeTask.Stop();
            _clicked = false;
        }
        #endregion

        #region Events

        /// <summary>
        /// Runs once the old background has faded out. Recycles its bitmap unless it is the shared
        /// default, then fades in the drawable that UpdateBackgroundImage prepared.
        /// </summary>
        private void FadeOut_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
        {
            var drawable = _background.Drawable as BitmapDrawable;
            if (drawable != null)
            {
                if (drawable != _defaultBlurImage)
                {
                    if (drawable.Bitmap != null)
                        drawable.Bitmap.Recycle();
                }
            }

            _background.StartAnimation(_fadeIn);
            _background.SetImageDrawable(_current);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            ((ListView3d)_list).OnDestroy();

            // Recycles whatever background bitmap is still on screen when the fragment is
            // destroyed.
            var drawable = _background.Drawable as BitmapDrawable;
            if (drawable != null)
            {
                // Compares the displayed drawable with the shared default so its bitmap is not
                // recycled.
                if (drawable != _defaultBlurImage)
                {
                    if (drawable.Bitmap != null)
                        drawable.Bitmap.Recycle();
                }
            }
        }
        #endregion

        #region List

        /// <summary>
        /// A tap on a row other than the top one scrolls that row to the top over 200 ms per row,
        /// then selects it after a further 600 ms. For example, tapping position 5 with row 2 at
        /// the top gives a 600 ms scroll and a 1200 ms timer. A tap on the top row selects at once.
        /// While a delayed selection is pending, _clicked makes further taps do nothing.
        /// </summary>
        private void ProjectListViewFragment_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_list.FirstVisiblePosition != e.Position && !_clicked)
            {
                _clicked = true;
                int delay = (e.Position - _list.FirstVisiblePosition) * 200;
                _list.SmoothScrollToPositionFromTop(e.Position, 0, delay);
                _closeTask = TimerTask.CreateTimerTask(delay + 600, () =>
                {
                    ViewModel.SelectProject(e.Position);
                    ViewNavigator.GoBack();
                });
                _closeTask.Start();
            }
            else if (!_clicked)
            {
                ViewModel.SelectProject(e.Position);
                ViewNavigator.GoBack();
            }
        }

        private void ProjectListViewFragment_StatsChanged(int index)
        {
            UpdateBackgroundImage(index);
        }

        /// <summary>
        /// If the snapped project has no image and the default is already in _current, nothing
        /// changes, so no crossfade runs. Otherwise the new drawable is decoded now and stored in
        /// _current, and the fade-out's end handler puts it on screen.
        /// </summary>
        private void UpdateBackgroundImage(int index)
        {
            var item = ViewModel.ProjectList[index];
            if (item.NoImage && _current == _defaultBlurImage)
            {
                _usingDefaultImage = true;
                return;
            }
            var image = item.BlurImage;
            if (item.NoImage || image == null)
            {
                _current = _defaultBlurImage;
                _usingDefaultImage = true;
            }
            else
            {
                _current = new BitmapDrawable(BitmapFactory.DecodeByteArray(image, 0, image.Length));
                _usingDefaultImage = false;
            }

            _background.StartAnimation(_fadeOut);
        }
        #endregion
    }

    /// <summary>
    /// List view that draws each row scaled and darkened by its distance from the top. After the
    /// user scrolls, it snaps so that one row sits at the top, and it reports the row it snapped to
    /// through StatsChanged.
    /// </summary>
    public class ListView3d : ListView, AbsListView.IOnScrollListener
    {
        #region Delegates

        public delegate void SelectedProjectEvent(int index);

        #endregion

        #region Events

        /// <summary>
        /// Receives the list position the view has just snapped to.
        /// </summary>
        public event SelectedProjectEvent StatsChanged;

        #endregion

        #region Constructor
        public ListView3d(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            DividerHeight = 0;
            SetOnScrollListener(this);
            // The top padding is the reference point for DrawChild's scaling, so a row at that
            // offset draws full size; list_spacing is subtracted from the width used for rows.
            _topPadding = PaddingTop;
            _leftPadding = (int)context.Resources.GetDimension(TerraFlex.Resources.Resource.Dimension.list_spacing);
        }
        #endregion
        #region Fields

        private int _width;
        private int _count;
        private bool _shouldSnap;
        private int _topPadding;
        private int _snapTo;
        private int _previousSnapTo;
        private bool _scrolling;
        private Paint mPaint;
        private bool _added;
        private int _firstVisible = -1;
        private bool _autoScrolling;
        /// <summary>
        /// Row height to width ratio, 9/16.
        /// </summary>
        private double _ratio = 0.5625;
        private int _defaultHeight;
        private int _leftPadding;

        #endregion

        #region Layout

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            //take care of situation where the list needs to be resized, for example when number of projects drops below visible size, after editing a project
            if (changed)
            {
                // The row width excludes list_spacing; the adapter gets the same width and derives
                // a 16:9 row height from it.
                _width = right - left - _leftPadding;
                var adapter = Adapter as EfficientAdapter;
                if (adapter != null)
                {
                    // On the first layout this count is taken before the padding rows are added,
                    // so it covers only the real projects; a later changed layout reads the padded
                    // count.
                    _count = adapter.Count;
                    adapter.Width = (right - left) - _leftPadding;
                    // Padding rows are added once, as many whole rows as fit in the list's bottom
                    // coordinate. A width of 720 gives rows of 405, so a bottom of 1200 adds 2.
                    // They let the last real project scroll up to the top.
                    if (!_added && bottom != 0)
                    {
                        adapter.Add((int)(bottom / (_width * _ratio)));
                        _added = true;
                    }
                }

                _defaultHeight = (int)(_width * _ratio);
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the row from its drawing cache instead of letting it draw itself. The scale factor
        /// is 100 percent at the top padding and falls by 20 points per 400 pixels of distance;
        /// once the row's top is below 400 it is fixed at 80. A row 200 pixels from the top padding
        /// gets 90. At 90 on a 700-wide list, the bitmap is shifted right by 70 and trimmed by 10
        /// percent of the default row height, half at the top and half at the bottom.
        /// </summary>
        protected override bool DrawChild(Canvas canvas, View child, long drawingTime)
        {
            var top = child.Top;
            var height = child.Height;
            var width = child.Width;

            float percent = 100;
            if (top > 400)
                percent = 80;
            else
                percent = 100 - (20f * System.Math.Abs(top - _topPadding) / 400);

            var cache = child.DrawingCache;
            // The first draw enables and builds the child's cache; later draws use the cached
            // bitmap while it is present.
            if (cache == null)
            {
                child.DrawingCacheEnabled = true;
                child.BuildDrawingCache(true);
                cache = child.DrawingCache;
            }

            if (mPaint == null)
            {
                mPaint = new Paint();
                mPaint.AntiAlias = true;
                mPaint.FilterBitmap = true;
            }

            mPaint.SetColorFilter(calculateLight((int)percent));
            float margin = 100 - percent;
            float moveRight = ((_width * margin) / 100);
            float halfDifference = (_defaultHeight * margin) / 100; //half of the heigh that will be cut off
            var src = new Rect(0, 0, child.Width, child.Height);
            var dest = new RectF(child.Left + moveRight, child.Top + halfDifference / 2, child.Right, child.Bottom - halfDifference / 2);
            canvas.DrawBitmap(cache, src, dest, mPaint);

            // Returning false reports that no invalidation was issued during this draw.
            return false;
        }

        public void OnDestroy()
        {
            ((EfficientAdapter)Adapter).OnDestroy();
        }

        /// <summary>
        /// LightingColorFilter takes the multiplier first and the additive color second, so each
        /// channel is multiplied by add/255 and nothing is added. At 100 percent the multiplier is
        /// 255, so the row is unchanged; at 80 percent it is 255 - 100 = 155, about 61 percent
        /// brightness.
        /// </summary>
        private LightingColorFilter calculateLight(int percent)
        {
            int difference = (100 - percent) * 5;
            int add = 255 - difference;
            int add2 = (int)Android.Graphics.Color.Rgb(add, add, add);
            int multiply2 = (int)Android.Graphics.Color.Rgb(0, 0, 0);
            return new LightingColorFilter(add2, multiply2);
        }
        #endregion

        #region Scroll
        public void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
        {
            if (_firstVisible != firstVisibleItem)
            {
                _firstVisible = firstVisibleItem;
            }
        }

        /// <summary>
        /// A touch scroll or a fling sets _scrolling. Only a settle that follows one of those picks
        /// a snap target, and the snap is queued only when no snap scroll is already running.
        /// </summary>
        public void OnScrollStateChanged(AbsListView view, ScrollState scrollState)
        {
            switch (scrollState)
            {
                case ScrollState.Idle:
                    {
                        if (_scrolling)
                        {
                            var firstItem = ((ViewGroup)view).GetChildAt(0);
                            // On a 400-pixel row, a top of -250 and a bottom of 150 give 250 >=
                            // 150, so the next row is chosen; a top of -100 and a bottom of 300
                            // keep the current row.
                            var firstTop = System.Math.Abs(firstItem.Top);
                            var firstBottom = System.Math.Abs(firstItem.Bottom);

                            if (view.FirstVisiblePosition >= _count - 1) //last one, autosnap to it
                                _snapTo = _count - 1;

                            else if (firstTop >= firstBottom) //less than halfway, snap to next one
                                _snapTo = view.FirstVisiblePosition + 1;
                            else    //more than halfway, snap to current
                                _snapTo = view.FirstVisiblePosition;

                            if (!_autoScrolling)
                                _shouldSnap = true;
                        }

                        _scrolling = false;
                        break;
                    }
                case ScrollState.Fling:
                case ScrollState.TouchScroll:
                    {
                        _scrolling = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// The framework calls ComputeScroll while drawing, so a queued snap starts on the first
        /// frame after the settle. StatsChanged fires only when the target differs from the
        /// previous one; since _previousSnapTo starts at 0, snapping to row 0 before any other snap
        /// reports nothing. _autoScrolling is cleared once no touch or fling scroll is active.
        /// </summary>
        public override void ComputeScroll()
        {
            base.ComputeScroll();

            if (_shouldSnap)
            {
                SmoothScrollToPositionFromTop(_snapTo, 0);
                _shouldSnap = false;
                _autoScrolling = true;

                if (_previousSnapTo != _snapTo)
                {
                    _previousSnapTo = _snapTo;
                    StatsChanged(_snapTo);
                }
            }
            else
            {
                if (!_scrolling && _autoScrolling)
                    _autoScrolling = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Adapter over the project list plus trailing null padding rows. Bitmaps are handled in one of
    /// two ways: either decoded for all projects at construction and kept until OnDestroy, or
    /// decoded per bound row and recycled when the row view is reused.
    /// </summary>
    public class EfficientAdapter : BaseAdapter<ProjectListItem>
    {
        private class ViewHolder : Java.Lang.Object
        {
            public TextView title;
            public ImageView imageView;
            public FrameLayout frame;
            /// <summary>
            /// True when the image view shows the shared no-image drawable, whose bitmap must not
            /// be recycled.
            /// </summary>
            public bool _usingDefaultImage;
            public TextView jobCount;
            public LinearLayout mainLayout;
        }

        private LayoutInflater mInflater;
        private IList<ProjectListItem> _items;
        private readonly IList<ViewHolder> _views = new List<ViewHolder>();
        /// <summary>
        /// Real project count at construction; positions at or past it are padding rows and are
        /// disabled.
        /// </summary>
        private int _realCount;
        private int _width;
        private int _height;
        private BitmapDrawable _noImage;
        private string _tasks = TerraFlexStrings.Tasks;
        private Context _context;
        private bool _supportsJobs;
        private bool _cacheBitmaps;
        private BitmapFactory.Options _opts;
        private Dictionary<int, BitmapDrawable> _bitmaps;

        public EfficientAdapter(Context context, IList<ProjectListItem> items, bool supportsJobs, bool cacheBitmaps)
        {
            mInflater = LayoutInflater.From(context);
            _items = items;
            _realCount = _items.Count;
            _noImage = (BitmapDrawable)context.Resources.GetDrawable(TerraFlex.Resources.Resource.Drawable.No_Image);
            _context = context;
            _supportsJobs = supportsJobs;
            _cacheBitmaps = cacheBitmaps;

            _opts = new BitmapFactory.Options();
            // RGB_565 uses two bytes per pixel instead of four and drops alpha.
            _opts.InPreferredConfig = Bitmap.Config.Rgb565;

            // The cache is keyed by list position; a project without image bytes gets no entry and
            // shows the no-image drawable.
            if (_cacheBitmaps)
            {
                _bitmaps = new Dictionary<int, BitmapDrawable>();

                int index = 0;
                foreach (var item in _items)
                {
                    var bytes = item.Image;
                    if (bytes != null)
                        _bitmaps[index] = new BitmapDrawable(BitmapFactory.DecodeByteArray(item.Image, 0, item.Image.Length, _opts));
                    index++;
                }
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                // 16:9 height, so a width of 720 gives 405. Notifying rebinds the rows so the
                // frames pick up the new size.
                _height = (int)(_width * 0.5625);
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Always null; callers use the indexer to get a project.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returns the project for the given index.
        /// </summary>
        public override ProjectListItem this[int position]
        {
            get { return _items[position]; }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// Appends null entries to the list passed in at construction; GetView hides them and
        /// IsEnabled disables them.
        /// </summary>
        public void Add(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _items.Add(null);
            }

            NotifyDataSetChanged();
        }

        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            return position < _realCount;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = mInflater.Inflate(TerraFlex.Resources.Resource.Layout.ProjectListItem, null);
                holder = new ViewHolder();
                holder.frame = convertView.FindViewById<FrameLayout>(TerraFlex.Resources.Resource.Id.projectFrame);
                holder.imageView = convertView.FindViewById<ImageView>(TerraFlex.Resources.Resource.Id.projectImage);
                holder.title = convertView.FindViewById<TextView>(TerraFlex.Resources.Resource.Id.projectTitle);
                convertView.FindViewById<TextView>(TerraFlex.Resources.Resource.Id.taskMessage).Text = _tasks;
                holder.jobCount = convertView.FindViewById<TextView>(TerraFlex.Resources.Resource.Id.projectJobCount);
                holder.mainLayout = convertView.FindViewById<LinearLayout>(TerraFlex.Resources.Resource.Id.mainLayout);

                if (!_supportsJobs)
                    convertView.FindViewById<LinearLayout>(TerraFlex.Resources.Resource.Id.jobLayout).Visibility = ViewStates.Invisible;

                convertView.Tag = holder;
                _views.Add(holder);
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            if (_width == 0)
            {
                //sometimes the OnPageSelected gets called before GetView, and _width isn't available. This is a quick solution without causing a drastic change (this only matters when the last project number changes and the image resizes itself in the list
                return convertView;
            }

            if (_height != holder.frame.LayoutParameters.Height)
            {
                //i noticed that its sometimes a few (< 10) pixels off from what i'm setting. this is a hack to fix it
                holder.frame.LayoutParameters.Width = _width;
                holder.frame.LayoutParameters.Height = _height;
                holder.frame.RequestLayout();
            }

            var item = _items[position];
            if (item == null) //adding extra null projects at the end for padding
            {
                holder.frame.Visibility = ViewStates.Invisible;
                holder.mainLayout.Visibility = ViewStates.Invisible;
                return convertView;
            }

            holder.title.Text = item.Name;
            holder.jobCount.Text = item.JobsCount;

            // In the cached path the drawables are shared and kept for the adapter's lifetime, so
            // nothing is recycled here.
            if (_cacheBitmaps)
            {
                if (!_bitmaps.ContainsKey(position))
                {
                    holder._usingDefaultImage = true;
                    holder.imageView.SetImageDrawable(_noImage);
                }
                else
                {
                    holder._usingDefaultImage = false;
                    holder.imageView.SetImageDrawable(_bitmaps[position]);
                }
            }
            else
            {
                // The reused view's previous bitmap is recycled before the new one is bound,
                // unless it is the shared no-image drawable.
                var d = holder.imageView.Drawable;
                if (d != null && !holder._usingDefaultImage)
                {
                    var bitmap = ((BitmapDrawable)d).Bitmap;
                    if (bitmap != null)
                        bitmap.Recycle();
                }

                if (item.Image == null)
                {
                    holder._usingDefaultImage = true;
                    holder.imageView.SetImageDrawable(_noImage);
                }
                else
                {
                    holder._usingDefaultImage = false;
                    holder.imageView.SetImageDrawable(new BitmapDrawable(BitmapFactory.DecodeByteArray(item.Image, 0, item.Image.Length, _opts)));
                }
            }

            // Made visible again because a reused view may have been hidden as a padding row.
            holder.frame.Visibility = ViewStates.Visible;
            holder.mainLayout.Visibility = ViewStates.Visible;

            return convertView;
        }

        /// <summary>
        /// Recycles every cached bitmap not already recycled; in the per-row path there is no cache
        /// and nothing is done.
        /// </summary>
        public void OnDestroy()
        {
            if (_bitmaps != null)
            {
                foreach (var item in _bitmaps)
                {
                    var bitmap = item.Value;
                    if (bitmap != null)
                    {
                        var back = bitmap.Bitmap;
                        if (back != null && !back.IsRecycled)
                            back.Recycle();
                    }
                }
            }
        }
    }
}
