// Stand-in for the Android/Java binding API (Android.Widget): text fields and buttons with their events,
// check boxes and radio groups, images, layouts, scroll views, adapters with the list/grid/spinner views that
// build their rows through GetView, search view and Toast (shown toasts are recorded in Toast.Shown).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	public enum ToastLength { Short = 0, Long = 1 }

	public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

	public class TextView : View
	{
		private string _text = "";
		private List<IInputFilter> _filters = new List<IInputFilter>();
		private IOnEditorActionListener _editorActionListener;

		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			if (attrs is AttributeSet a)
			{
				var text = a.Get("text");
				if (text != null) _text = ResolveText(text);
				var hint = a.Get("hint");
				if (hint != null) Hint = ResolveText(hint);
				var color = a.Get("textColor");
				if (color != null)
				{
					var resolved = ResourceTable.Current.Resolve(color, "color");
					if (resolved.StartsWith("#", StringComparison.Ordinal)) CurrentTextColor = Color.ParseColor(resolved);
				}
				if (a.Get("singleLine") == "true") SingleLine = true;
				if (int.TryParse(a.Get("maxLength"), out var maxLength)) _filters.Add(new InputFilterLengthFilter(maxLength));
				if (a.Get("textStyle") == "bold") TypefaceStyle = TypefaceStyle.Bold;
				else if (a.Get("textStyle") == "italic") TypefaceStyle = TypefaceStyle.Italic;
			}
		}

		/// <summary>The text; setting it runs the input filters and raises BeforeTextChanged, TextChanged and AfterTextChanged.</summary>
		public string Text
		{
			get { return _text; }
			set { SetTextCore(value, true); }
		}

		public Java.Lang.ICharSequence TextFormatted
		{
			get { return new Java.Lang.String(_text); }
			set { SetTextCore(value?.ToString(), true); }
		}

		private void SetTextCore(string value, bool filter)
		{
			value = value ?? "";
			if (filter)
			{
				foreach (var f in _filters)
				{
					var filtered = f.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannedString(""), 0, 0);
					if (filtered != null) value = filtered.ToString();
				}
			}
			var old = _text;
			BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(old), 0, old.Length, value.Length));
			_text = value;
			SelectionStart = SelectionEnd = value.Length;
			TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(value), 0, old.Length, value.Length));
			AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannedString(value)));
			RequestLayout();
		}

		public void SetText(string text, BufferType type) { Text = text; }

		public void SetText(Java.Lang.ICharSequence text, BufferType type) { TextFormatted = text; }

		public void SetText(int resid) { Text = Resources.GetString(resid); }

		public void SetText(char[] text, int start, int len) { Text = new string(text, start, len); }

		public void Append(string text) { Text = _text + text; }

		public int Length() { return _text.Length; }

		public string Hint { get; set; }

		public Java.Lang.ICharSequence HintFormatted
		{
			get { return Hint == null ? null : new Java.Lang.String(Hint); }
			set { Hint = value?.ToString(); }
		}

		public string Error { get; set; }

		/// <summary>The text colour last set.</summary>
		public Color CurrentTextColor { get; private set; } = Color.Black;

		public void SetTextColor(Color color) { CurrentTextColor = color; }

		/// <summary>
		/// Only the list's default colour is kept, so colours for other states such as pressed or
		/// disabled never show, unlike Android.
		/// </summary>
		public void SetTextColor(Android.Content.Res.ColorStateList colors) { CurrentTextColor = new Color(colors.DefaultColor); }

		public float TextSize { get; set; } = 14f;

		public Typeface Typeface { get; private set; } = Typeface.Default;

		public TypefaceStyle TypefaceStyle { get; private set; }

		public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf ?? Typeface.Default; TypefaceStyle = style; }

		public void SetTypeface(Typeface tf) { Typeface = tf; TypefaceStyle = tf?.Style ?? TypefaceStyle.Normal; }

		public GravityFlags Gravity { get; set; }

		public bool SingleLine { get; private set; }

		public void SetSingleLine(bool singleLine) { SingleLine = singleLine; if (singleLine) MaxLines = 1; }

		public void SetSingleLine() { SetSingleLine(true); }

		public int MaxLines { get; set; } = int.MaxValue;

		public int Lines { get; private set; }

		public void SetLines(int lines) { Lines = lines; MaxLines = lines; }

		/// <summary>The lines the field shows: its text's lines (wrapped at its width once laid out), at least the number set by SetLines.</summary>
		public int LineCount
		{
			get
			{
				var charWidth = System.Math.Max(1, (int)(TextSize * 0.55f * DisplayMetrics.Default.ScaledDensity));
				var content = Width - PaddingLeft - PaddingRight;
				var textLines = _text.Split('\n').Sum(l => content <= 0 ? 1 : System.Math.Max(1, (l.Length * charWidth + content - 1) / content));
				return System.Math.Max(textLines, Lines);
			}
		}

		public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }

		public InputTypes InputType { get; set; } = InputTypes.ClassText;

		public ImeAction ImeOptions { get; set; }

		public IKeyListener KeyListener { get; set; }

		public void SetFilters(IInputFilter[] filters) { _filters = filters.ToList(); }

		public bool CursorVisible { get; private set; } = true;

		public void SetCursorVisible(bool visible) { CursorVisible = visible; }

		public int SelectionStart { get; private set; }

		public int SelectionEnd { get; private set; }

		public void SetSelection(int index) { SetSelection(index, index); }

		public void SetSelection(int start, int stop)
		{
			if (start < 0 || stop > _text.Length) throw new Java.Lang.IndexOutOfBoundsException("setSpan (" + start + " ... " + stop + ") ends beyond length " + _text.Length);
			SelectionStart = start; SelectionEnd = stop;
		}

		public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { CompoundDrawables = new[] { left, top, right, bottom }; }

		public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
		{
			CompoundDrawables = new[] { left?.ResourceId ?? 0, top?.ResourceId ?? 0, right?.ResourceId ?? 0, bottom?.ResourceId ?? 0 };
		}

		/// <summary>Resource ids of the compound drawables last set (left, top, right, bottom).</summary>
		public int[] CompoundDrawables { get; private set; } = new int[4];

		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;

		public void SetOnEditorActionListener(IOnEditorActionListener l) { _editorActionListener = l; }

		/// <summary>The keyboard's action key (Done, Next...): the listener and EditorAction; Next moves the focus on when nobody handles it.</summary>
		public virtual void OnEditorAction(ImeAction actionCode)
		{
			bool handled = false;
			if (_editorActionListener != null) handled = _editorActionListener.OnEditorAction(this, actionCode, null);
			if (!handled && EditorAction != null)
			{
				var e = new EditorActionEventArgs(true, actionCode, null);
				EditorAction(this, e);
				handled = e.Handled;
			}
			// Only Done has a default action here: Next does not move the focus when nobody
			// handles it, unlike Android, which moves it to the next focusable view.
			if (!handled && actionCode == ImeAction.Done)
			{
				var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
			}
		}

		public virtual IInputConnection OnCreateInputConnection(EditorInfo outAttrs)
		{
			outAttrs.InputType = InputType;
			outAttrs.ImeOptions = (ImeFlags)(int)ImeOptions | ((InputType & InputTypes.TextFlagMultiLine) != 0 ? ImeFlags.NoEnterAction : 0);
			return null;
		}

		internal override (int Width, int Height) MeasureContent(int availableWidth, int availableHeight)
		{
			var lineHeight = (int)(TextSize * 1.5f * DisplayMetrics.Default.ScaledDensity);
			var text = _text.Length > 0 ? _text : Hint ?? "";
			var charWidth = System.Math.Max(1, (int)(TextSize * 0.55f * DisplayMetrics.Default.ScaledDensity));
			var content = availableWidth - PaddingLeft - PaddingRight;
			var lines = text.Split('\n').Sum(l => content <= 0 ? 1 : System.Math.Max(1, (l.Length * charWidth + content - 1) / content));
			lines = System.Math.Min(System.Math.Max(lines, Lines), MaxLines);
			return (System.Math.Min(availableWidth, text.Split('\n').Max(l => l.Length) * charWidth + PaddingLeft + PaddingRight),
				System.Math.Max(MinimumHeight, lines * lineHeight + PaddingTop + PaddingBottom));
		}

		public override string ToString() { return base.ToString() + " \"" + _text + "\""; }

		public sealed class BufferType : Java.Lang.Object
		{
			private BufferType(string name) { _name = name; }
			private readonly string _name;
			public static readonly BufferType Normal = new BufferType("NORMAL");
			public static readonly BufferType Spannable = new BufferType("SPANNABLE");
			public static readonly BufferType Editable = new BufferType("EDITABLE");
			public override string ToString() { return _name; }
		}

		public interface IOnEditorActionListener
		{
			bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	/// <summary>An editable text field; Type(text) enters text as a person would (key listener and filters apply).</summary>
	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; FocusableInTouchMode = true; }

		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; FocusableInTouchMode = true; }

		public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; FocusableInTouchMode = true; }

		/// <summary>Types the text at the end of the field: characters the key listener refuses are dropped, the filters apply.</summary>
		public void Type(string text)
		{
			if (!Enabled) return;
			if (KeyListener is NumberKeyListener keys) text = new string(text.Where(keys.Accepts).ToArray());
			Text = Text + text;
		}

		/// <summary>A tap on the field: it takes the focus and the keyboard comes up.</summary>
		public override bool PerformClick()
		{
			if (Enabled)
			{
				RequestFocus();
				((InputMethodManager)Context.GetSystemService(Context.InputMethodService)).ShowSoftInput(this, ShowFlags.Implicit);
			}
			return base.PerformClick();
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
		public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; }
	}

	public interface ICheckable
	{
		bool Checked { get; set; }
		void Toggle();
	}

	public abstract class CompoundButton : Button, ICheckable
	{
		private bool _checked;

		protected CompoundButton(Context context) : base(context) { }

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if ((attrs as AttributeSet)?.Get("checked") == "true") _checked = true;
		}

		public virtual bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value) return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				_listener?.OnCheckedChanged(this, value);
				OnCheckedChangedInternal(value);
			}
		}

		internal virtual void OnCheckedChangedInternal(bool isChecked) { }

		public virtual void Toggle() { Checked = !Checked; }

		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		private IOnCheckedChangeListener _listener;

		public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) { _listener = listener; }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context) : base(context) { }
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context) : base(context) { }
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>A radio button: a tap checks it (never unchecks); its RadioGroup unchecks the others.</summary>
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override void Toggle()
		{
			if (!Checked) Checked = true;
		}

		internal override void OnCheckedChangedInternal(bool isChecked)
		{
			if (isChecked && Parent is RadioGroup group) group.ChildChecked(this);
		}
	}

	public class CheckedTextView : TextView, ICheckable
	{
		private bool _checked;

		public CheckedTextView(Context context) : base(context) { }

		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if ((attrs as AttributeSet)?.Get("checked") == "true") _checked = true;
		}

		public bool Checked { get { return _checked; } set { _checked = value; } }

		public void Toggle() { _checked = !_checked; }

		public int CheckMarkResource { get; private set; }

		public void SetCheckMarkDrawable(int resId) { CheckMarkResource = resId; }

		/// <summary>
		/// A drawable passed here is ignored and CheckMarkResource is left as it was, unlike
		/// Android, which shows it as the check mark.
		/// </summary>
		public void SetCheckMarkDrawable(Drawable d) { }
	}

	public class ImageView : View
	{
		private Drawable _drawable;

		public ImageView(Context context) : base(context) { }

		public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			var src = (attrs as AttributeSet)?.Get("src");
			if (src != null)
			{
				var id = ResourceTable.Current.GetId(src, "drawable");
				if (id != 0) SetImageResource(id);
			}
		}

		public Drawable Drawable { get { return _drawable; } }

		/// <summary>The resource id last set as the image (0 when set otherwise).</summary>
		public int ImageResource { get; private set; }

		public virtual void SetImageDrawable(Drawable drawable)
		{
			_drawable = drawable;
			ImageResource = drawable?.ResourceId ?? 0;
			RequestLayout();
		}

		public virtual void SetImageBitmap(Bitmap bm) { SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm)); }

		public virtual void SetImageResource(int resId)
		{
			Drawable drawable = null;
			if (resId != 0)
			{
				// An id that names no resource shows no image, as on Android.
				try { drawable = Resources.GetDrawable(resId); }
				catch (Resources.NotFoundException) { drawable = ResourceTable.Current.Names.ContainsKey(resId) ? new Drawable { ResourceId = resId } : null; }
			}
			SetImageDrawable(drawable);
			ImageResource = resId;
		}

		private ScaleType _scaleType = ScaleType.FitCenter;

		public void SetScaleType(ScaleType scaleType) { _scaleType = scaleType; }

		/// <summary>
		/// The colour filter is ignored in this stub, unlike Android, which tints the drawable with
		/// it.
		/// </summary>
		public void SetColorFilter(Color color) { }

		public void SetColorFilter(ColorFilter filter) { }

		public void ClearColorFilter() { }

		internal override (int Width, int Height) MeasureContent(int availableWidth, int availableHeight)
		{
			var w = System.Math.Max(0, _drawable?.IntrinsicWidth ?? 0);
			var h = System.Math.Max(0, _drawable?.IntrinsicHeight ?? 0);
			return (System.Math.Min(availableWidth, w + PaddingLeft + PaddingRight), System.Math.Max(MinimumHeight, h + PaddingTop + PaddingBottom));
		}

		protected override void OnDraw(Canvas canvas)
		{
			if (_drawable == null) return;
			// The drawable is stretched over the whole padded box whatever ScaleType is set,
			// unlike Android, which scales by ScaleType and keeps the aspect ratio under the
			// default FIT_CENTER.
			_drawable.SetBounds(PaddingLeft, PaddingTop, Width - PaddingRight, Height - PaddingBottom);
			_drawable.Draw(canvas);
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			private readonly string _name;
			private ScaleType(string name) { _name = name; }
			public static readonly ScaleType Center = new ScaleType("CENTER");
			public static readonly ScaleType CenterCrop = new ScaleType("CENTER_CROP");
			public static readonly ScaleType FitCenter = new ScaleType("FIT_CENTER");
			public static readonly ScaleType Matrix = new ScaleType("MATRIX");
			public override string ToString() { return _name; }
		}
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { Clickable = true; Focusable = true; }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
		public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; Focusable = true; }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }

		public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

		public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			if ((attrs as AttributeSet)?.Get("orientation") == "vertical") Orientation = Orientation.Vertical;
		}

		public Orientation Orientation { get; set; } = Orientation.Horizontal;

		public GravityFlags Gravity { get; set; }

		public void SetGravity(GravityFlags gravity) { Gravity = gravity; }

		internal override bool IsHorizontal { get { return Orientation == Orientation.Horizontal; } }

		public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
		{
			var a = attrs as AttributeSet;
			float.TryParse(a?.Get("layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var weight);
			return new LayoutParams(Dimension(a?.Get("layout_width")), Dimension(a?.Get("layout_height")), weight);
		}

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
			public float Weight { get; set; }
			public GravityFlags Gravity { get; set; }
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		internal override bool IsStacked { get { return true; } }

		public new class LayoutParams : ViewGroup.MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
			public GravityFlags Gravity { get; set; }
		}
	}

	/// <summary>Checks one of its radio buttons at a time.</summary>
	public class RadioGroup : LinearLayout
	{
		private static int _nextId = 0x00f00001;
		private int _checkedId = -1;
		private IOnCheckedChangeListener _listener;

		public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if ((attrs as AttributeSet)?.Get("orientation") != "horizontal") Orientation = Orientation.Vertical;
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			if (child is RadioButton button)
			{
				if (button.Id == 0) button.Id = _nextId++;
				if (button.Checked) ChildChecked(button);
			}
			base.AddView(child, index, @params);
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}

		public void Check(int id)
		{
			if (id != -1 && id == _checkedId) return;
			if (id == -1) { SetChecked(-1); return; }
			if (FindViewById(id) is RadioButton button) button.Checked = true;
			else SetChecked(id);
		}

		internal void ChildChecked(RadioButton button)
		{
			SetChecked(button.Id);
		}

		private void SetChecked(int id)
		{
			if (_checkedId == id) return;
			_checkedId = id;
			for (int i = 0; i < ChildCount; i++)
			{
				if (GetChildAt(i) is RadioButton b && b.Id != id && b.Checked) b.Checked = false;
			}
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
			_listener?.OnCheckedChanged(this, id);
		}

		public void SetOnCheckedChangeListener(IOnCheckedChangeListener listener) { _listener = listener; }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public interface IOnCheckedChangeListener { void OnCheckedChanged(RadioGroup group, int checkedId); }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
			public int CheckedId { get; }
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
	}

	public class Space : View
	{
		public Space(Context context) : base(context) { }
		public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	// ---------------- adapters ----------------

	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
		public virtual void OnInvalidated() { }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		int GetItemViewType(int position);
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();
		bool IsEnabled(int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public interface ISectionIndexer
	{
		int GetPositionForSection(int sectionIndex);
		int GetSectionForPosition(int position);
		Java.Lang.Object[] GetSections();
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		private readonly List<DataSetObserver> _observers = new List<DataSetObserver>();

		protected BaseAdapter() { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) { return GetView(position, convertView, parent); }
		public virtual int GetItemViewType(int position) { return 0; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool HasStableIds { get { return false; } }
		public virtual bool IsEmpty { get { return Count == 0; } }
		public virtual bool AreAllItemsEnabled() { return true; }
		public virtual bool IsEnabled(int position) { return true; }

		public virtual void RegisterDataSetObserver(DataSetObserver observer) { _observers.Add(observer); }
		public virtual void UnregisterDataSetObserver(DataSetObserver observer) { _observers.Remove(observer); }

		/// <summary>The views showing this adapter build their rows again.</summary>
		public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter() { }
		public abstract T this[int position] { get; }

		/// <summary>The item at the position as a Java object (wrapped when it is a plain .NET object).</summary>
		public override Java.Lang.Object GetItem(int position)
		{
			var item = this[position];
			return item == null ? null : item as Java.Lang.Object ?? new Java.Lang.BoxedValue<T>(item);
		}
	}

	/// <summary>Rows of text (or the given row layout, its android:id/text1 or itself as the TextView).</summary>
	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		private readonly Context _context;
		private readonly int _resource;
		private readonly List<T> _items;

		public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>()) { }
		/// <summary>
		/// The items are copied, so later changes to the passed list do not reach the adapter,
		/// unlike Android, whose ArrayAdapter keeps the list it is given.
		/// </summary>
		public ArrayAdapter(Context context, int resource, IList<T> objects) { _context = context; _resource = resource; _items = objects.ToList(); }
		public ArrayAdapter(Context context, int resource, T[] objects) : this(context, resource, (IList<T>)objects) { }

		public override int Count { get { return _items.Count; } }
		public override T this[int position] { get { return _items[position]; } }
		public override Java.Lang.Object GetItem(int position) { var item = _items[position]; return item as Java.Lang.Object ?? new Java.Lang.String(item?.ToString()); }
		public override long GetItemId(int position) { return position; }
		public void Add(T item) { _items.Add(item); NotifyDataSetChanged(); }
		public void Clear() { _items.Clear(); NotifyDataSetChanged(); }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;
			if (view == null)
			{
				view = _resource == Android.Resource.Layout.SimpleListItem1 || ResourceTable.Current.GetFile(_resource) == null
					? new TextView(_context) { Id = Android.Resource.Id.Text1 }
					: LayoutInflater.From(_context).Inflate(_resource, parent, false);
			}
			// A row whose root is not a TextView is searched for android:id/text1 and left blank
			// when none is found, unlike Android, where an ArrayAdapter built this way throws
			// unless the row itself is a TextView.
			var text = view as TextView ?? view.FindViewById<TextView>(Android.Resource.Id.Text1);
			if (text != null) text.Text = _items[position]?.ToString();
			return view;
		}
	}

	/// <summary>A view that shows an adapter's items: it asks the adapter for every row's view (GetView) whenever the data changes.</summary>
	public abstract class AdapterView : ViewGroup
	{
		private IOnItemClickListener _onItemClickListener;
		private int _selected = -1;

		protected AdapterView(Context context) : base(context) { }

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		internal abstract IAdapter RawAdapter { get; }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public event EventHandler<NothingSelectedEventArgs> NothingSelected;

		public IOnItemClickListener OnItemClickListener
		{
			get { return _onItemClickListener; }
			set { _onItemClickListener = value; }
		}

		public IOnItemSelectedListener OnItemSelectedListener { get; set; }

		public int Count { get { return RawAdapter?.Count ?? 0; } }

		public int FirstVisiblePosition { get; protected set; }

		public int SelectedItemPosition { get { return _selected; } }

		public Java.Lang.Object SelectedItem { get { return _selected >= 0 && _selected < Count ? RawAdapter.GetItem(_selected) : null; } }

		public View EmptyView { get; set; }

		public virtual void SetSelection(int position)
		{
			if (_selected == position) return;
			_selected = position;
			if (position >= 0 && position < Count)
			{
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, GetRowView(position), position, RawAdapter.GetItemId(position)));
				OnItemSelectedListener?.OnItemSelected(this, GetRowView(position), position, RawAdapter.GetItemId(position));
			}
			else
			{
				NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
				OnItemSelectedListener?.OnNothingSelected(this);
			}
		}

		/// <summary>The row view showing the item at the position.</summary>
		public View GetRowView(int position) { return GetChildAt(position); }

		/// <summary>A tap on a row: ItemClick and the item click listener.</summary>
		public virtual bool PerformItemClick(View view, int position, long id)
		{
			bool handled = false;
			if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
			if (_onItemClickListener != null) { _onItemClickListener.OnItemClick(this, view, position, id); handled = true; }
			return handled;
		}

		/// <summary>Taps the row at the position (if the adapter says it is enabled).</summary>
		public bool PerformItemClick(int position)
		{
			if (RawAdapter is IListAdapter list && !list.IsEnabled(position)) return false;
			return PerformItemClick(GetRowView(position), position, RawAdapter.GetItemId(position));
		}

		private sealed class Observer : DataSetObserver
		{
			private readonly AdapterView _view;
			public Observer(AdapterView view) { _view = view; }
			public override void OnChanged() { _view.Populate(); }
			public override void OnInvalidated() { _view.Populate(); }
		}

		private Observer _observer;

		internal void Attach(IAdapter oldAdapter, IAdapter newAdapter)
		{
			if (_observer != null && oldAdapter != null) oldAdapter.UnregisterDataSetObserver(_observer);
			if (newAdapter != null) newAdapter.RegisterDataSetObserver(_observer = new Observer(this));
			FirstVisiblePosition = 0;
			Populate();
		}

		/// <summary>
		/// Builds a row view for each item through the adapter's GetView, offering the old row of that
		/// position when its view type is the same; a row given back stays in place (and keeps its focus).
		/// </summary>
		internal void Populate()
		{
			var adapter = RawAdapter;
			var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
			var oldTypes = old.Select(v => v.GetTag(RowTypeKey) is Java.Lang.Integer i ? i.IntValue() : -1).ToList();
			var rows = new List<View>();
			int count = adapter?.Count ?? 0;
			// Every item gets its row view at once, unlike Android, which builds only the rows on
			// screen and recycles those scrolled off.
			for (int i = 0; i < count; i++)
			{
				int type = adapter.GetItemViewType(i);
				View convert = i < old.Count && oldTypes[i] == type && type >= 0 ? old[i] : null;
				var row = adapter.GetView(i, convert, this);
				if (row == null || rows.Contains(row)) continue;
				row.SetTag(RowTypeKey, new Java.Lang.Integer(type));
				rows.Add(row);
			}
			foreach (var child in old.Where(v => !rows.Contains(v)))
			{
				RemoveView(child);
			}
			for (int i = 0; i < rows.Count; i++)
			{
				var row = rows[i];
				if (GetChildAt(i) == row) continue;
				if (row.Parent == this) base.RemoveView(row);
				else (row.Parent as ViewGroup)?.RemoveView(row);
				AddRow(row, i);
			}
			if (EmptyView != null) EmptyView.Visibility = count == 0 ? ViewStates.Visible : ViewStates.Gone;
			OnPopulated();
		}

		internal virtual void AddRow(View row, int index)
		{
			base.AddView(row, index, row.LayoutParameters ?? new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		internal virtual void OnPopulated() { }

		internal const int RowTypeKey = 0x7effff01;

		public interface IOnItemClickListener { void OnItemClick(AdapterView parent, View view, int position, long id); }

		public interface IOnItemSelectedListener
		{
			void OnItemSelected(AdapterView parent, View view, int position, long id);
			void OnNothingSelected(AdapterView parent);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class NothingSelectedEventArgs : EventArgs
		{
			public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
			public AdapterView Parent { get; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		private T _adapter;

		protected AdapterView(Context context) : base(context) { }

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		internal override IAdapter RawAdapter { get { return _adapter; } }

		public virtual T Adapter
		{
			get { return _adapter; }
			set
			{
				var old = _adapter;
				_adapter = value;
				Attach(old, value);
			}
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		private IOnScrollListener _scrollListener;

		protected AbsListView(Context context) : base(context) { }

		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public bool FastScrollEnabled { get; set; }

		public ChoiceMode ChoiceMode { get; set; }

		public int CheckedItemPosition { get; private set; } = -1;

		/// <summary>
		/// ChoiceMode is not consulted and only one checked position is kept, unlike Android, which
		/// ignores the call in ChoiceMode.None and keeps several in Multiple.
		/// </summary>
		public void SetItemChecked(int position, bool value) { if (value) CheckedItemPosition = position; else if (CheckedItemPosition == position) CheckedItemPosition = -1; }

		public void SetOnScrollListener(IOnScrollListener l) { _scrollListener = l; }

		public event EventHandler<ScrollEventArgs> Scroll;

		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

		/// <summary>Scrolls so that the row at the position is the first one shown (scroll events follow).</summary>
		public void ScrollToRow(int position)
		{
			position = System.Math.Max(0, System.Math.Min(position, System.Math.Max(0, Count - 1)));
			ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.TouchScroll));
			_scrollListener?.OnScrollStateChanged(this, ScrollState.TouchScroll);
			FirstVisiblePosition = position;
			var row = GetRowView(position);
			if (row != null) ScrollTo(0, row.Top);
			ReportScroll();
			ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, ScrollState.Idle));
			_scrollListener?.OnScrollStateChanged(this, ScrollState.Idle);
		}

		private void ReportScroll()
		{
			int visible = System.Math.Max(0, System.Math.Min(ChildCount, Count) - FirstVisiblePosition);
			Scroll?.Invoke(this, new ScrollEventArgs(this, FirstVisiblePosition, visible, Count));
			_scrollListener?.OnScroll(this, FirstVisiblePosition, visible, Count);
		}

		internal override void OnPopulated()
		{
			if (FirstVisiblePosition >= Count) FirstVisiblePosition = System.Math.Max(0, Count - 1);
			ReportScroll();
		}

		public override void SetSelection(int position) { ScrollToRow(position); base.SetSelection(position); }

		/// <summary>
		/// The offset is ignored and the row jumps to the top at once, unlike Android, which
		/// scrolls smoothly and leaves offset pixels above the row.
		/// </summary>
		public void SmoothScrollToPositionFromTop(int position, int offset) { ScrollToRow(position); }

		public void SmoothScrollToPositionFromTop(int position, int offset, int duration) { ScrollToRow(position); }

		/// <summary>
		/// The y offset is ignored and the row is put at the very top, unlike Android, which leaves
		/// y pixels above it.
		/// </summary>
		public void SetSelectionFromTop(int position, int y) { ScrollToRow(position); }

		public void InvalidateViews() { Populate(); }

		public virtual IParcelable OnSaveInstanceState() { return new SavedState(FirstVisiblePosition); }

		public virtual void OnRestoreInstanceState(IParcelable state)
		{
			if (state is SavedState s) ScrollToRow(s.Position);
		}

		public virtual void ComputeScroll() { }

		private sealed class SavedState : Java.Lang.Object, IParcelable
		{
			public SavedState(int position) { Position = position; }
			public int Position { get; }
		}

		public interface IOnScrollListener
		{
			void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
			void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount;
			}
			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
			public AbsListView View { get; }
			public ScrollState ScrollState { get; }
		}

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
			public LayoutParams(int width, int height, int viewType) : base(width, height) { }
			public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public int DividerHeight { get; set; } = 1;

		public Drawable Divider { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView(Context context) : base(context) { }
		public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public GridView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public int NumColumns { get; set; } = 1;
		public StretchMode StretchMode { get; set; }
	}

	public enum StretchMode { NoStretch = 0, StretchSpacing = 1, StretchColumnWidth = 2, StretchSpacingUniform = 3 }

	public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner(Context context) : base(context) { }
		protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>Only the selected item's row is shown.</summary>
		internal override void OnPopulated()
		{
			if (SelectedItemPosition < 0 && Count > 0) SetSelection(0);
			for (int i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == SelectedItemPosition ? ViewStates.Visible : ViewStates.Gone;
		}

		public override void SetSelection(int position)
		{
			base.SetSelection(position);
			for (int i = 0; i < ChildCount; i++) GetChildAt(i).Visibility = i == position ? ViewStates.Visible : ViewStates.Gone;
		}

		public void SetSelection(int position, bool animate) { SetSelection(position); }
	}

	public class Spinner : AbsSpinner
	{
		public Spinner(Context context) : base(context) { }
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public string Prompt { get; set; }
	}

	/// <summary>A search field: SetQuery(text, submit) raises QueryTextChange and, when submitting, QueryTextSubmit.</summary>
	public class SearchView : LinearLayout
	{
		public SearchView(Context context) : base(context) { }

		public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string Query { get; private set; } = "";

		public void SetQuery(string query, bool submit)
		{
			query = query ?? "";
			if (query != Query)
			{
				Query = query;
				var args = new QueryTextChangeEventArgs(true, query);
				QueryTextChange?.Invoke(this, args);
			}
			if (submit)
			{
				QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, query));
			}
		}

		public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

		public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

		public event EventHandler<CloseEventArgs> Close;

		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
			public bool Handled { get; set; }
			public string NewText { get; }
		}

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
			public bool Handled { get; set; }
			public string Query { get; }
		}

		public class CloseEventArgs : EventArgs
		{
			public CloseEventArgs(bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}
	}

	public class DatePicker : FrameLayout
	{
		public DatePicker(Context context) : base(context) { }
		public int Year { get; private set; }
		public int Month { get; private set; }
		public int DayOfMonth { get; private set; }
		public DateTime DateTime { get { return new DateTime(Year, Month + 1, DayOfMonth); } }
		public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
	}

	public class TimePicker : FrameLayout
	{
		public TimePicker(Context context) : base(context) { }
		public int Hour { get; set; }
		public int Minute { get; set; }
		public bool Is24HourView { get; set; }
	}

	/// <summary>A short message; Show records it in Toast.Shown (the host prints it).</summary>
	public class Toast : Java.Lang.Object
	{
		private static readonly List<Toast> _shown = new List<Toast>();

		public Toast(Context context) { Context = context; }

		public Context Context { get; }

		public string Text { get; private set; }

		public ToastLength Duration { get; set; }

		public View View { get; set; }

		/// <summary>Toasts shown so far, oldest first.</summary>
		public static IList<Toast> Shown { get { lock (_shown) return _shown.ToList(); } }

		/// <summary>Raised when a toast is shown.</summary>
		public static event EventHandler<Toast> ToastShown;

		public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(context) { Text = text, Duration = duration }; }

		public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) { return MakeText(context, text?.ToString(), duration); }

		public static Toast MakeText(Context context, int resId, ToastLength duration) { return MakeText(context, context.Resources.GetString(resId), duration); }

		public void SetText(string text) { Text = text; }

		public void SetText(int resId) { Text = Context.Resources.GetString(resId); }

		public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }

		public void Show()
		{
			lock (_shown) _shown.Add(this);
			ToastShown?.Invoke(null, this);
		}

		/// <summary>
		/// Cancel does nothing and the toast stays in Shown, unlike Android, where a toast that is
		/// showing is hidden.
		/// </summary>
		public void Cancel() { }

		public override string ToString() { return Text; }
	}
}
