// Stand-in for the Android/Java binding API (Android.Views): the view tree (View, ViewGroup), its events
// and focus, a simple layout pass, Window, options menus, keys and touches, and the soft keyboard's
// input method manager. Views are built from the app's layout XML by LayoutInflater (Inflater.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public interface IViewParent
	{
		IViewParent Parent { get; }
		void RequestLayout();
	}

	public interface IViewManager
	{
		void AddView(View view, ViewGroup.LayoutParams @params);
		void RemoveView(View view);
	}

	/// <summary>A view: id, tag, visibility, enabled state, focus, click/focus/layout events and a place in the tree.</summary>
	public class View : Java.Lang.Object
	{
		private ViewStates _visibility = ViewStates.Visible;
		private bool _enabled = true;
		private bool _focused;
		private int _left, _top, _right, _bottom;
		private ViewGroup.LayoutParams _layoutParams;
		private Dictionary<int, Java.Lang.Object> _keyedTags;
		private IOnClickListener _clickListener;
		private Bitmap _drawingCache;

		public View(Context context) { Context = context; }

		public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
		{
			Context = context;
			if (attrs is AttributeSet a)
			{
				ApplyAttributes(a);
			}
		}

		private void ApplyAttributes(AttributeSet a)
		{
			var table = ResourceTable.Current;
			var id = a.Get("id");
			if (id != null) Id = table.GetId(id, "id");
			switch (a.Get("visibility"))
			{
				case "gone": _visibility = ViewStates.Gone; break;
				case "invisible": _visibility = ViewStates.Invisible; break;
			}
			if (a.Get("enabled") == "false") _enabled = false;
			if (a.Get("clickable") != null) Clickable = a.Get("clickable") == "true";
			if (a.Get("focusable") != null) Focusable = a.Get("focusable") == "true";
			var tag = a.Get("tag");
			if (tag != null) Tag = new Java.Lang.String(ResolveText(tag));
			var contentDescription = a.Get("contentDescription");
			if (contentDescription != null) ContentDescription = ResolveText(contentDescription);
			var background = a.Get("background");
			if (background != null && background.StartsWith("#", StringComparison.Ordinal)) SetBackgroundColor(Color.ParseColor(background));
			else if (background != null) BackgroundResource = table.GetId(background, "drawable");
			var w = a.Get("layout_width");
			var h = a.Get("layout_height");
			if (w != null || h != null)
			{
				_layoutParams = new ViewGroup.LayoutParams(Dimension(w), Dimension(h));
			}
			var padding = a.Get("padding");
			if (padding != null) PaddingLeft = PaddingTop = PaddingRight = PaddingBottom = Dimension(padding);
			if (a.Get("paddingTop") != null) PaddingTop = Dimension(a.Get("paddingTop"));
			if (a.Get("paddingBottom") != null) PaddingBottom = Dimension(a.Get("paddingBottom"));
			if (a.Get("paddingLeft") != null) PaddingLeft = Dimension(a.Get("paddingLeft"));
			if (a.Get("paddingRight") != null) PaddingRight = Dimension(a.Get("paddingRight"));
		}

		/// <summary>A dimension attribute ("16dp", "@dimen/x", "match_parent") in pixels.</summary>
		protected internal int Dimension(string value)
		{
			if (value == null) return ViewGroup.LayoutParams.WrapContent;
			return (int)Resources.ParseDimension(ResourceTable.Current.Resolve(value, "dimen"), DisplayMetrics.Default);
		}

		/// <summary>A text attribute: "@string/x" looked up, anything else as written.</summary>
		protected internal string ResolveText(string value)
		{
			if (value == null) return null;
			if (value.StartsWith("@", StringComparison.Ordinal))
			{
				var id = ResourceTable.Current.GetId(value, "string");
				return id == 0 ? value : Context.Resources.GetString(id);
			}
			return value.Replace("\\n", "\n").Replace("\\'", "'");
		}

		public Context Context { get; }

		public Resources Resources { get { return Context.Resources; } }

		/// <summary>
		/// Ids default to 0 in this stub, unlike Android, where a view starts with NO_ID (-1);
		/// FindViewById treats both 0 and -1 as no id.
		/// </summary>
		public int Id { get; set; }

		public Java.Lang.Object Tag { get; set; }

		public void SetTag(int key, Java.Lang.Object tag) { (_keyedTags ?? (_keyedTags = new Dictionary<int, Java.Lang.Object>()))[key] = tag; }

		public Java.Lang.Object GetTag(int key) { return _keyedTags != null && _keyedTags.TryGetValue(key, out var t) ? t : null; }

		public string ContentDescription { get; set; }

		public IViewParent Parent { get; internal set; }

		public View RootView
		{
			get
			{
				View v = this;
				while (v.Parent is View p) v = p;
				return v;
			}
		}

		public virtual ViewStates Visibility
		{
			get { return _visibility; }
			set
			{
				if (_visibility == value) return;
				_visibility = value;
				if (value != ViewStates.Visible && _focused) ClearFocus();
				RequestLayout();
			}
		}

		/// <summary>True when this view and all its parents are visible.</summary>
		public bool IsShown
		{
			get
			{
				for (View v = this; v != null; v = v.Parent as View)
				{
					if (v.Visibility != ViewStates.Visible) return false;
				}
				return true;
			}
		}

		public virtual bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; RefreshDrawableState(); }
		}

		public bool Clickable { get; set; }

		public bool Focusable { get; set; }

		public bool FocusableInTouchMode { get; set; }

		public virtual bool Activated { get; set; }

		public virtual bool Selected { get; set; }

		public bool Pressed { get; set; }

		public float Alpha { get; set; } = 1f;

		public float Rotation { get; set; }

		public float ScaleX { get; set; } = 1f;

		public float ScaleY { get; set; } = 1f;

		public float TranslationX { get; set; }

		public float TranslationY { get; set; }

		public float GetX() { return _left + TranslationX; }

		public float GetY() { return _top + TranslationY; }

		public int Left { get { return _left; } }
		public int Top { get { return _top; } }
		public int Right { get { return _right; } }
		public int Bottom { get { return _bottom; } }
		public int Width { get { return _right - _left; } }
		public int Height { get { return _bottom - _top; } }
		/// <summary>
		/// This gives the laid-out width, unlike Android, where the measured width comes from the
		/// last measure pass and can differ from the width after layout.
		/// </summary>
		public int MeasuredWidth { get { return Width; } }
		public int MeasuredHeight { get { return Height; } }

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }

		public int MinimumHeight { get; set; }

		public int MinimumWidth { get; set; }

		public int ScrollX { get; protected set; }

		public int ScrollY { get; protected set; }

		public virtual void ScrollTo(int x, int y)
		{
			int oldX = ScrollX, oldY = ScrollY;
			ScrollX = x; ScrollY = y;
			if (oldX != x || oldY != y) OnScrollChanged(x, y, oldX, oldY);
		}

		protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }

		public ViewGroup.LayoutParams LayoutParameters
		{
			get { return _layoutParams; }
			set { _layoutParams = value; RequestLayout(); }
		}

		public Drawable Background { get; set; }

		/// <summary>The drawable resource last set as background (0 if none).</summary>
		public int BackgroundResource { get; private set; }

		/// <summary>The colour last set as background.</summary>
		public Color? BackgroundColor { get; private set; }

		public virtual void SetBackgroundColor(Color color) { BackgroundColor = color; BackgroundResource = 0; Background = new ColorDrawable(color); }

		public virtual void SetBackgroundResource(int resid)
		{
			BackgroundResource = resid;
			BackgroundColor = null;
			Background = null;
			if (resid != 0)
			{
				try { Background = Resources.GetDrawable(resid); }
				catch (Resources.NotFoundException) when (ResourceTable.Current.Names.ContainsKey(resid)) { }
			}
		}

		public void SetBackgroundDrawable(Drawable d) { Background = d; BackgroundResource = d?.ResourceId ?? 0; }

		/// <summary>
		/// This does nothing in this stub, unlike Android, where it updates the drawable state of
		/// the background and other drawables.
		/// </summary>
		public void RefreshDrawableState() { }

		// ---- events ----

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<KeyEventArgs> KeyPress;

		public void SetOnClickListener(IOnClickListener l) { _clickListener = l; Clickable = true; }

		/// <summary>A tap: raises Click and the click listener; false when there is neither.</summary>
		public virtual bool PerformClick()
		{
			bool handled = false;
			if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
			if (_clickListener != null) { _clickListener.OnClick(this); handled = true; }
			return handled;
		}

		public bool HasOnClickListeners { get { return Click != null || _clickListener != null; } }

		public virtual bool DispatchTouchEvent(MotionEvent e)
		{
			if (Touch != null)
			{
				var args = new TouchEventArgs(true, e);
				Touch(this, args);
				if (args.Handled) return true;
			}
			return OnTouchEvent(e);
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (!Enabled) return Clickable;
			// The click fires on any Up in this stub, unlike Android, which clicks only when the
			// view was pressed by an earlier Down inside it.
			if (e.Action == MotionEventActions.Up && (Clickable || HasOnClickListeners))
			{
				PerformClick();
				return true;
			}
			return Clickable;
		}

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) { return false; }

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) { return false; }

		// ---- focus ----

		public bool IsFocused { get { return _focused; } }

		public virtual bool HasFocus { get { return _focused; } }

		public bool RequestFocus()
		{
			// The Focusable flag is ignored in this stub, unlike Android, where RequestFocus
			// returns false for a view that is not focusable or whose ancestors are hidden.
			if (Visibility != ViewStates.Visible || !Enabled) return false;
			var window = Window;
			if (window != null) window.SetFocus(this);
			else SetFocused(true);
			return true;
		}

		public void ClearFocus()
		{
			var window = Window;
			if (window != null && window.CurrentFocus == this) window.SetFocus(null);
			else SetFocused(false);
		}

		internal void SetFocused(bool focused)
		{
			if (_focused == focused) return;
			_focused = focused;
			OnFocusChanged(focused, FocusSearchDirection.Down, null);
			FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
		}

		protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) { }

		public virtual View FindFocus() { return _focused ? this : null; }

		// ---- window, layout and drawing ----

		internal Window RootWindow { get; set; }

		internal Window Window { get { return RootView.RootWindow; } }

		public bool IsAttachedToWindow { get; private set; }

		public IBinder WindowToken { get { return IsAttachedToWindow ? Window?.Token : null; } }

		internal virtual void DispatchAttached(bool attached)
		{
			if (IsAttachedToWindow == attached) return;
			IsAttachedToWindow = attached;
			if (attached) OnAttachedToWindow();
			else OnDetachedFromWindow();
		}

		protected virtual void OnAttachedToWindow() { }

		protected virtual void OnDetachedFromWindow() { }

		protected internal virtual void OnFinishInflate() { }

		public virtual void RequestLayout()
		{
			Window?.ScheduleLayout();
		}

		/// <summary>
		/// Both Invalidate overloads do nothing in this stub, unlike Android, where they schedule a
		/// redraw of the view or of the dirty rectangle.
		/// </summary>
		public void Invalidate() { }

		public void Invalidate(Rect dirty) { }

		/// <summary>Places the view; OnSizeChanged when its size changed, then OnLayout and LayoutChange.</summary>
		public void Layout(int l, int t, int r, int b)
		{
			int oldL = _left, oldT = _top, oldR = _right, oldB = _bottom;
			bool changed = l != oldL || t != oldT || r != oldR || b != oldB;
			_left = l; _top = t; _right = r; _bottom = b;
			if (r - l != oldR - oldL || b - t != oldB - oldT)
			{
				OnSizeChanged(r - l, b - t, oldR - oldL, oldB - oldT);
			}
			OnLayout(changed, l, t, r, b);
			if (changed)
			{
				LayoutChange?.Invoke(this, new LayoutChangeEventArgs(this, l, t, r, b, oldL, oldT, oldR, oldB));
			}
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

		/// <summary>
		/// This does nothing in this stub, unlike Android, where it stores the values that
		/// MeasuredWidth and MeasuredHeight then return.
		/// </summary>
		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

		/// <summary>The size the view wants when its layout size is wrap_content, within the space given.</summary>
		internal virtual (int Width, int Height) MeasureContent(int availableWidth, int availableHeight)
		{
			return (System.Math.Min(availableWidth, PaddingLeft + PaddingRight + MinimumWidth), PaddingTop + PaddingBottom + MinimumHeight);
		}

		/// <summary>Draws the view (and its children) onto the canvas.</summary>
		public virtual void Draw(Canvas canvas)
		{
			Background?.Draw(canvas);
			OnDraw(canvas);
		}

		protected virtual void OnDraw(Canvas canvas) { }

		public bool DrawingCacheEnabled { get; set; }

		public void BuildDrawingCache() { BuildDrawingCache(false); }

		public void BuildDrawingCache(bool autoScale)
		{
			_drawingCache?.Recycle();
			_drawingCache = null;
			if (Width <= 0 || Height <= 0) return;
			_drawingCache = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
			Draw(new Canvas(_drawingCache));
		}

		public Bitmap DrawingCache
		{
			get
			{
				if (_drawingCache == null && DrawingCacheEnabled) BuildDrawingCache();
				return _drawingCache;
			}
		}

		// ---- posting and finding ----

		public bool Post(Action action) { return new Handler(Looper.MainLooper).Post(action); }

		public bool Post(Java.Lang.IRunnable action) { return new Handler(Looper.MainLooper).Post(action); }

		public bool PostDelayed(Action action, long delayMillis) { return new Handler(Looper.MainLooper).PostDelayed(action, delayMillis); }

		public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { return new Handler(Looper.MainLooper).PostDelayed(action, delayMillis); }

		public bool RemoveCallbacks(Action action) { new Handler(Looper.MainLooper).RemoveCallbacks(action); return true; }

		public bool RemoveCallbacks(Java.Lang.IRunnable action) { new Handler(Looper.MainLooper).RemoveCallbacks(action); return true; }

		public View FindViewById(int id) { return id == 0 || id == -1 ? null : FindViewTraversal(id); }

		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

		internal virtual View FindViewTraversal(int id) { return Id == id ? this : null; }

		/// <summary>This view and all views below it, depth first.</summary>
		public virtual IEnumerable<View> Descendants() { yield return this; }

		// ---- animation ----

		public Animation Animation { get; private set; }

		public void StartAnimation(Animation animation)
		{
			Animation = animation;
			animation.StartOn(this);
		}

		public void ClearAnimation()
		{
			Animation?.Cancel();
			Animation = null;
		}

		public override string ToString()
		{
			string name = "";
			if (Id != 0)
			{
				try { name = " id/" + ResourceTable.Current.GetName(Id).Name; } catch (Resources.NotFoundException) { name = " #" + Id.ToString("x"); }
			}
			return GetType().Name + name;
		}

		public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

		public interface IOnClickListener { void OnClick(View v); }
		public interface IOnLongClickListener { bool OnLongClick(View v); }
		public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
		public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
		public interface IOnKeyListener { bool OnKey(View v, Keycode keyCode, KeyEvent e); }

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
			public bool HasFocus { get; }
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}

		public class KeyEventArgs : EventArgs
		{
			public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
			public bool Handled { get; set; }
			public Keycode KeyCode { get; }
			public KeyEvent Event { get; }
		}

		public class LayoutChangeEventArgs : EventArgs
		{
			public LayoutChangeEventArgs(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
			{
				V = v; Left = left; Top = top; Right = right; Bottom = bottom; OldLeft = oldLeft; OldTop = oldTop; OldRight = oldRight; OldBottom = oldBottom;
			}
			public View V { get; }
			public int Left { get; }
			public int Top { get; }
			public int Right { get; }
			public int Bottom { get; }
			public int OldLeft { get; }
			public int OldTop { get; }
			public int OldRight { get; }
			public int OldBottom { get; }
		}
	}

	/// <summary>A view holding other views; lays its children out one above the other unless a subclass says otherwise.</summary>
	public class ViewGroup : View, IViewParent, IViewManager
	{
		private readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		IViewParent IViewParent.Parent { get { return Parent; } }

		public int ChildCount { get { return _children.Count; } }

		public View GetChildAt(int index) { return index >= 0 && index < _children.Count ? _children[index] : null; }

		public int IndexOfChild(View child) { return _children.IndexOf(child); }

		public DescendantFocusability DescendantFocusability { get; set; }

		public virtual void AddView(View child) { AddView(child, -1, child.LayoutParameters); }

		public virtual void AddView(View child, int index) { AddView(child, index, child.LayoutParameters); }

		public virtual void AddView(View child, LayoutParams @params) { AddView(child, -1, @params); }

		public virtual void AddView(View child, int width, int height) { AddView(child, -1, new LayoutParams(width, height)); }

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
			{
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			}
			child.LayoutParameters = @params ?? child.LayoutParameters ?? GenerateDefaultLayoutParams();
			if (index < 0 || index > _children.Count) _children.Add(child);
			else _children.Insert(index, child);
			child.Parent = this;
			if (IsAttachedToWindow) child.DispatchAttached(true);
			OnViewAdded(child);
			RequestLayout();
		}

		protected virtual void OnViewAdded(View child) { }

		protected virtual void OnViewRemoved(View child) { }

		public virtual void RemoveView(View view)
		{
			if (!_children.Remove(view)) return;
			view.ClearFocus();
			view.Parent = null;
			view.DispatchAttached(false);
			OnViewRemoved(view);
			RequestLayout();
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in _children.ToList()) RemoveView(child);
		}

		public void UpdateViewLayout(View view, LayoutParams @params) { view.LayoutParameters = @params; }

		protected virtual LayoutParams GenerateDefaultLayoutParams() { return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent); }

		/// <summary>Layout params of the kind this group uses, from a child's layout_width / layout_height.</summary>
		public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var a = attrs as AttributeSet;
			return new MarginLayoutParams(Dimension(a?.Get("layout_width")), Dimension(a?.Get("layout_height")));
		}

		internal override void DispatchAttached(bool attached)
		{
			base.DispatchAttached(attached);
			foreach (var child in _children.ToList()) child.DispatchAttached(attached);
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id) return this;
			foreach (var child in _children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null) return found;
			}
			return null;
		}

		public override IEnumerable<View> Descendants()
		{
			yield return this;
			foreach (var child in _children.ToList())
			{
				foreach (var v in child.Descendants()) yield return v;
			}
		}

		public override View FindFocus() { return IsFocused ? this : _children.Select(c => c.FindFocus()).FirstOrDefault(f => f != null); }

		public override bool HasFocus { get { return FindFocus() != null; } }

		public override void Draw(Canvas canvas)
		{
			base.Draw(canvas);
			DispatchDraw(canvas);
		}

		protected virtual void DispatchDraw(Canvas canvas)
		{
			foreach (var child in _children.Where(c => c.Visibility == ViewStates.Visible).ToList())
			{
				DrawChild(canvas, child, SystemClock.UptimeMillis());
			}
		}

		protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime)
		{
			canvas.Save();
			// Only Left, Top and the scroll offset are applied in this stub, unlike Android, where
			// the translation, scale, rotation and alpha of the child also change how it is drawn.
			canvas.Translate(child.Left - ScrollX, child.Top - ScrollY);
			child.Draw(canvas);
			canvas.Restore();
			return false;
		}

		/// <summary>True when children go side by side (a horizontal LinearLayout).</summary>
		internal virtual bool IsHorizontal { get { return false; } }

		/// <summary>True when children sit on top of each other (FrameLayout and the like).</summary>
		internal virtual bool IsStacked { get { return false; } }

		private static int SizeFor(int spec, int available, int wanted)
		{
			return spec >= 0 ? spec : spec == LayoutParams.MatchParent ? available : System.Math.Min(available, wanted);
		}

		internal (int Width, int Height) ChildSize(View child, int availableWidth, int availableHeight)
		{
			var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
			var content = (lp.Width < 0 || lp.Height < 0) ? child.MeasureContent(lp.Width >= 0 ? lp.Width : availableWidth, availableHeight) : (Width: 0, Height: 0);
			return (SizeFor(lp.Width, availableWidth, content.Width), SizeFor(lp.Height, availableHeight, content.Height));
		}

		private static float Weight(View child)
		{
			return child.Visibility == ViewStates.Gone ? 0f : (child.LayoutParameters as Android.Widget.LinearLayout.LayoutParams)?.Weight ?? 0f;
		}

		/// <summary>
		/// The size of each child within the given inner width and height. Along a linear layout's
		/// direction, weighted children share what the others leave (when the layout has that space to
		/// give, i.e. fill is true) or take their content's size; a weighted child of a horizontal layout
		/// is measured at its share of the width.
		/// </summary>
		private (int Width, int Height)[] MeasureChildren(int width, int height, bool fill)
		{
			var children = _children;
			var sizes = new (int Width, int Height)[children.Count];
			bool linear = !IsStacked;
			float totalWeight = linear ? children.Sum(Weight) : 0f;
			int used = 0;
			for (int i = 0; i < children.Count; i++)
			{
				var child = children[i];
				if (child.Visibility == ViewStates.Gone) continue;
				bool weighted = totalWeight > 0 && Weight(child) > 0;
				if (IsHorizontal)
				{
					if (weighted) continue;
					sizes[i] = ChildSize(child, System.Math.Max(0, width - used), height);
					used += sizes[i].Width;
				}
				else if (linear)
				{
					sizes[i] = ChildSize(child, width, System.Math.Max(0, height - used));
					if (weighted && fill) sizes[i].Height = 0;
					used += sizes[i].Height;
				}
				else
				{
					sizes[i] = ChildSize(child, width, height);
				}
			}
			if (totalWeight > 0)
			{
				int remaining = System.Math.Max(0, (IsHorizontal ? width : height) - used);
				for (int i = 0; i < children.Count; i++)
				{
					var child = children[i];
					if (Weight(child) <= 0) continue;
					int share = (int)(remaining * Weight(child) / totalWeight);
					if (IsHorizontal)
					{
						var lp = child.LayoutParameters;
						int h = lp.Height >= 0 ? lp.Height : lp.Height == LayoutParams.MatchParent ? height : System.Math.Min(height, child.MeasureContent(share, height).Height);
						sizes[i] = (share, h);
					}
					else if (fill)
					{
						sizes[i].Height = share;
					}
				}
			}
			return sizes;
		}

		internal override (int Width, int Height) MeasureContent(int availableWidth, int availableHeight)
		{
			int innerWidth = System.Math.Max(0, availableWidth - PaddingLeft - PaddingRight), innerHeight = System.Math.Max(0, availableHeight - PaddingTop - PaddingBottom);
			var sizes = MeasureChildren(innerWidth, innerHeight, false);
			int w = 0, h = 0;
			for (int i = 0; i < _children.Count; i++)
			{
				var child = _children[i];
				if (child.Visibility == ViewStates.Gone) continue;
				var size = sizes[i];
				var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
				if (lp.Height == LayoutParams.MatchParent) size.Height = System.Math.Min(size.Height, child.MeasureContent(size.Width, innerHeight).Height);
				if (IsHorizontal) { w += size.Width; h = System.Math.Max(h, size.Height); }
				else if (IsStacked) { w = System.Math.Max(w, size.Width); h = System.Math.Max(h, size.Height); }
				else { w = System.Math.Max(w, size.Width); h += size.Height; }
			}
			return (System.Math.Min(availableWidth, w + PaddingLeft + PaddingRight), System.Math.Max(MinimumHeight, h + PaddingTop + PaddingBottom));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int width = System.Math.Max(0, r - l - PaddingLeft - PaddingRight), height = System.Math.Max(0, b - t - PaddingTop - PaddingBottom);
			var children = _children.ToList();
			var sizes = MeasureChildren(width, height, true);
			int x = PaddingLeft, y = PaddingTop;
			for (int i = 0; i < children.Count; i++)
			{
				var child = children[i];
				if (child.Visibility == ViewStates.Gone) { child.Layout(x, y, x, y); continue; }
				var size = sizes[i];
				child.Layout(x, y, x + size.Width, y + size.Height);
				if (IsHorizontal) x += size.Width;
				else if (!IsStacked) y += size.Height;
			}
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height) { Width = width; Height = height; }

			public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }

			public int Width { get; set; }

			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }
			public MarginLayoutParams(LayoutParams source) : base(source) { }
		}
	}

	public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }

	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() { }

		public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }

		public int ThemeResId { get; private set; }

		public override void SetTheme(int resid) { ThemeResId = resid; }
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
		AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48,
	}

	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192, DimBehind = 2 }

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
		public WindowManagerFlags Flags { get; set; }
		public SoftInput SoftInputMode { get; set; }
	}

	/// <summary>The window of an activity or dialog: its decor view holding the content (android:id/content), focus and soft-input mode.</summary>
	public class Window : Java.Lang.Object
	{
		private readonly Android.Widget.FrameLayout _content;
		private View _focus;
		private bool _layoutScheduled;

		internal Window(Context context)
		{
			Context = context;
			var decor = new Android.Widget.FrameLayout(context);
			decor.RootWindow = this;
			decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			_content = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
			decor.AddView(_content, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			DecorView = decor;
		}

		public Context Context { get; }

		public View DecorView { get; }

		internal ViewGroup ContentParent { get { return _content; } }

		internal IBinder Token { get; } = new Binder();

		public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();

		public SoftInput SoftInputMode { get { return Attributes.SoftInputMode; } }

		public View CurrentFocus { get { return _focus; } }

		public bool IsAttached { get; private set; }

		/// <summary>A dialog's window, which takes the height its content needs.</summary>
		internal bool IsDialog { get; set; }

		public void SetContentView(View view)
		{
			_content.RemoveAllViews();
			_content.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
		}

		public void SetContentView(int layoutResId) { SetContentView(new LayoutInflater(Context).Inflate(layoutResId, null)); }

		public void SetSoftInputMode(SoftInput mode) { Attributes.SoftInputMode = mode; }

		public void AddFlags(WindowManagerFlags flags) { Attributes.Flags |= flags; }

		public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask); }

		public void SetBackgroundDrawable(Drawable drawable) { DecorView.Background = drawable; }

		/// <summary>
		/// This does nothing in this stub, unlike Android, where it sets where the window sits on
		/// the screen.
		/// </summary>
		public void SetGravity(GravityFlags gravity) { }

		public View FindViewById(int id) { return DecorView.FindViewById(id); }

		internal void SetFocus(View view)
		{
			if (_focus == view) return;
			var old = _focus;
			_focus = view;
			old?.SetFocused(false);
			view?.SetFocused(true);
		}

		/// <summary>Shows the window: its views are attached, laid out on the screen and the first focusable text field gets the focus.</summary>
		internal void Attach()
		{
			IsAttached = true;
			DecorView.DispatchAttached(true);
			LayoutNow();
		}

		internal void Detach()
		{
			IsAttached = false;
			DecorView.DispatchAttached(false);
		}

		internal void ScheduleLayout()
		{
			if (!IsAttached || _layoutScheduled) return;
			_layoutScheduled = true;
			new Handler(Looper.MainLooper).Post(LayoutNow);
		}

		/// <summary>Lays the views out on the screen (DisplayMetrics size; a dialog takes the height it needs).</summary>
		public void LayoutNow()
		{
			_layoutScheduled = false;
			var metrics = DisplayMetrics.Default;
			int width = Attributes.Width > 0 ? Attributes.Width : metrics.WidthPixels;
			int height = Attributes.Height > 0 ? Attributes.Height : metrics.HeightPixels;
			if (IsDialog && Attributes.Height <= 0)
			{
				height = System.Math.Min(height, ((ViewGroup)DecorView).MeasureContent(width, height).Height);
			}
			DecorView.Layout(0, 0, width, height);
		}
	}

	[Flags]
	public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7 }

	public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Menu = 82, Search = 84, VolumeUp = 24, VolumeDown = 25, DpadCenter = 23, Tab = 61 }

	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
		/// <summary>
		/// This is always 0 in this stub, unlike Android, where it counts the repeats of a held
		/// key.
		/// </summary>
		public int RepeatCount { get { return 0; } }
	}

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, Mask = 255 }

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
		public MotionEventActions Action { get; }
		public float X { get; }
		public float Y { get; }
		public float GetX() { return X; }
		public float GetY() { return Y; }
		public void Recycle() { }
	}

	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException(string message) : base(message) { }
		public InflateException(string message, System.Exception cause) : base(message, cause) { }
	}

	[Flags]
	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

	public interface IMenuItem
	{
		int ItemId { get; }
		int GroupId { get; }
		string Title { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		bool IsChecked { get; }
		bool IsCheckable { get; }
		int IconResource { get; }
		IMenuItem SetTitle(string title);
		IMenuItem SetTitle(int title);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetEnabled(bool enabled);
		IMenuItem SetChecked(bool isChecked);
		IMenuItem SetCheckable(bool checkable);
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetIcon(Drawable icon);
		void SetShowAsAction(ShowAsAction actionEnum);
		IMenuItem SetActionView(View view);
		View ActionView { get; }
	}

	public interface IMenu
	{
		IMenuItem Add(string title);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
		int Size();
		bool HasVisibleItems { get; }
		void Clear();
		void RemoveItem(int id);
		void SetGroupVisible(int group, bool visible);
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		private readonly Context _context;

		public MenuItem(int id, Context context) { ItemId = id; _context = context; }

		public int ItemId { get; }
		public int GroupId { get; set; }
		public string Title { get; private set; }
		public Java.Lang.ICharSequence TitleFormatted { get { return Title == null ? null : new Java.Lang.String(Title); } }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public bool IsChecked { get; private set; }
		public bool IsCheckable { get; private set; }
		public int IconResource { get; private set; }
		public View ActionView { get; private set; }
		public IMenuItem SetTitle(string title) { Title = title; return this; }
		public IMenuItem SetTitle(int title) { Title = _context.Resources.GetString(title); return this; }
		public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
		public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
		public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
		public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
		public IMenuItem SetIcon(int iconRes) { IconResource = iconRes; return this; }
		/// <summary>
		/// The drawable is ignored in this stub, unlike Android, where it becomes the icon;
		/// IconResource stays as it was.
		/// </summary>
		public IMenuItem SetIcon(Drawable icon) { return this; }
		/// <summary>
		/// This does nothing in this stub, unlike Android, where it decides whether the item is
		/// shown in the action bar.
		/// </summary>
		public void SetShowAsAction(ShowAsAction actionEnum) { }
		public IMenuItem SetActionView(View view) { ActionView = view; return this; }
		public override string ToString() { return Title; }
	}

	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		private readonly Context _context;
		private readonly List<MenuItem> _items = new List<MenuItem>();

		public Menu(Context context) { _context = context; }

		public IMenuItem Add(string title) { return Add(0, 0, 0, title); }

		/// <summary>
		/// The order argument is ignored in this stub, so items keep the order they were added in,
		/// unlike Android, where order sorts them.
		/// </summary>
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(itemId, _context) { GroupId = groupId };
			item.SetTitle(title);
			_items.Add(item);
			return item;
		}

		public IMenuItem FindItem(int id) { return _items.FirstOrDefault(i => i.ItemId == id); }
		public IMenuItem GetItem(int index) { return _items[index]; }
		public int Size() { return _items.Count; }
		public bool HasVisibleItems { get { return _items.Any(i => i.IsVisible); } }
		public void Clear() { _items.Clear(); }
		public void RemoveItem(int id) { _items.RemoveAll(i => i.ItemId == id); }
		public void SetGroupVisible(int group, bool visible) { foreach (var i in _items.Where(i => i.GroupId == group)) i.SetVisible(visible); }
	}

	/// <summary>Fills a menu from res/menu/NAME.xml (item id, title, visible, enabled, icon).</summary>
	public class MenuInflater : Java.Lang.Object
	{
		private readonly Context _context;

		public MenuInflater(Context context) { _context = context; }

		public void Inflate(int menuRes, IMenu menu)
		{
			var table = ResourceTable.Current;
			var file = table.GetFile(menuRes) ?? throw new Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x"));
			const string ns = AttributeSet.AndroidNs;
			foreach (var element in System.Xml.Linq.XDocument.Load(file).Root.Descendants().Where(e => e.Name.LocalName == "item"))
			{
				string Attr(string name) => (string)element.Attribute(System.Xml.Linq.XName.Get(name, ns));
				var title = Attr("title");
				var titleId = title != null && title.StartsWith("@", StringComparison.Ordinal) ? table.GetId(title, "string") : 0;
				var group = element.Parent.Name.LocalName == "group" ? table.GetId((string)element.Parent.Attribute(System.Xml.Linq.XName.Get("id", ns)), "id") : 0;
				var item = menu.Add(group, table.GetId(Attr("id"), "id"), 0, titleId != 0 ? _context.Resources.GetString(titleId) : title);
				if (Attr("visible") == "false") item.SetVisible(false);
				if (Attr("enabled") == "false") item.SetEnabled(false);
				if (Attr("checkable") == "true") item.SetCheckable(true);
				if (Attr("icon") != null) item.SetIcon(table.GetId(Attr("icon"), "drawable"));
			}
		}
	}

	public interface IWindowManager { }
}

namespace Android.Views.Animations
{
	/// <summary>An animation on a view; it ends (AnimationEnd on the UI loop) after its duration times its repeats, never when infinite.</summary>
	public class Animation : Java.Lang.Object
	{
		public const int Infinite = -1;

		private int _generation;

		public Animation() { }

		public long Duration { get; set; }

		public int RepeatCount { get; set; }

		public RepeatMode RepeatMode { get; set; }

		public long StartOffset { get; set; }

		public bool HasStarted { get; private set; }

		public bool HasEnded { get; private set; }

		public IInterpolator Interpolator { get; set; }

		/// <summary>The resource the animation was loaded from (0 if built in code).</summary>
		public int ResourceId { get; internal set; }

		public event EventHandler<AnimationEndEventArgs> AnimationEnd;

		public event EventHandler<AnimationStartEventArgs> AnimationStart;

		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

		public void Start() { StartOn(null); }

		internal void StartOn(View view)
		{
			int generation = ++_generation;
			HasStarted = true;
			HasEnded = false;
			AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
			if (RepeatCount == Infinite) return;
			new Handler(Looper.MainLooper).PostDelayed(() =>
			{
				if (generation != _generation || HasEnded) return;
				HasEnded = true;
				AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
			}, StartOffset + Duration * (RepeatCount + 1));
		}

		public void Cancel()
		{
			_generation++;
			if (HasStarted && !HasEnded)
			{
				HasEnded = true;
				AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
			}
		}

		public void Reset() { _generation++; HasStarted = false; HasEnded = false; }

		public interface IAnimationListener
		{
			void OnAnimationEnd(Animation animation);
			void OnAnimationRepeat(Animation animation);
			void OnAnimationStart(Animation animation);
		}

		public class AnimationEndEventArgs : EventArgs
		{
			public AnimationEndEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public class AnimationStartEventArgs : EventArgs
		{
			public AnimationStartEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}

		public class AnimationRepeatEventArgs : EventArgs
		{
			public AnimationRepeatEventArgs(Animation animation) { Animation = animation; }
			public Animation Animation { get; }
		}
	}

	public enum RepeatMode { Restart = 1, Reverse = 2 }

	public interface IInterpolator { }

	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

	/// <summary>Loads an animation resource (res/anim/NAME.xml: duration and repeatCount of its root or first child).</summary>
	public static class AnimationUtils
	{
		public static Animation LoadAnimation(Context context, int id)
		{
			var animation = new Animation { ResourceId = id, Duration = 300 };
			if (id == Android.Resource.Animation.FadeIn || id == Android.Resource.Animation.FadeOut)
			{
				return animation;
			}
			var file = ResourceTable.Current.GetFile(id) ?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
			var root = System.Xml.Linq.XDocument.Load(file).Root;
			var element = root.Attribute(System.Xml.Linq.XName.Get("duration", AttributeSet.AndroidNs)) != null ? root : root.Elements().FirstOrDefault() ?? root;
			string Attr(string name) => (string)element.Attribute(System.Xml.Linq.XName.Get(name, AttributeSet.AndroidNs));
			if (long.TryParse(Attr("duration"), out var duration)) animation.Duration = duration;
			var repeat = Attr("repeatCount");
			if (repeat == "infinite") animation.RepeatCount = Animation.Infinite;
			else if (int.TryParse(repeat, out var count)) animation.RepeatCount = count;
			return animation;
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

	[Flags]
	public enum ShowFlags { Implicit = 1, Forced = 2 }

	public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

	[Flags]
	public enum ImeFlags
	{
		None = 0, NoFullscreen = 0x2000000, NavigatePrevious = 0x4000000, NavigateNext = 0x8000000, NoExtractUi = 0x10000000,
		NoAccessoryAction = 0x20000000, NoEnterAction = 0x40000000, ActionDone = 6, ActionNext = 5,
	}

	public class EditorInfo : Java.Lang.Object
	{
		public ImeFlags ImeOptions { get; set; }
		public Android.Text.InputTypes InputType { get; set; }
	}

	public interface IInputConnection { }

	/// <summary>The soft keyboard: whether it is shown, and for which view.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		/// <summary>True while the soft keyboard is up.</summary>
		public bool IsSoftInputShown { get; private set; }

		/// <summary>True while a text field has the focus and the keyboard types into it.</summary>
		public bool IsAcceptingText { get { return IsSoftInputShown && ActiveTextView() != null; } }

		private static View ActiveTextView()
		{
			return Android.App.ActivityHost.Current?.CurrentFocus as Android.Widget.EditText
				?? Android.App.Dialog.ShowingDialogs.Select(d => d.Window.CurrentFocus).OfType<Android.Widget.EditText>().LastOrDefault();
		}

		/// <summary>
		/// This always returns true and ignores the view and flags in this stub, unlike Android,
		/// which returns false when the view is not the one receiving input.
		/// </summary>
		public bool ShowSoftInput(View view, ShowFlags flags) { IsSoftInputShown = true; return true; }

		/// <summary>
		/// The token and flags are ignored in this stub, unlike Android, where the keyboard is
		/// hidden only when the token matches the window of the view receiving input.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			bool wasShown = IsSoftInputShown;
			IsSoftInputShown = false;
			return wasShown;
		}

		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { IsSoftInputShown = !IsSoftInputShown; }
	}
}
