// Stand-in for the Android/Java binding API (dialogs of Android.App and Android.Support.V7.App): Dialog,
// AlertDialog and its Builder, ProgressDialog, DatePickerDialog and TimePickerDialog. A shown dialog is in
// Dialog.ShowingDialogs; it is answered through its buttons (GetButton(...).PerformClick()), ClickItem,
// Cancel or DispatchKey(Keycode.Back), as a person would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		private static readonly List<Dialog> _showing = new List<Dialog>();
		private bool _created;
		private IDialogInterfaceOnCancelListener _cancelListener;
		private IDialogInterfaceOnDismissListener _dismissListener;
		private Window _window;

		public Dialog(Context context) : this(context, 0) { }

		public Dialog(Context context, int themeResId) { Context = context; ThemeResId = themeResId; }

		/// <summary>Dialogs shown now, oldest first (the last one is on top).</summary>
		public static IList<Dialog> ShowingDialogs { get { lock (_showing) return _showing.ToList(); } }

		/// <summary>Raised when a dialog is shown.</summary>
		public static event EventHandler<Dialog> DialogShown;

		public Context Context { get; }

		public int ThemeResId { get; }

		public Window Window { get { return _window ?? (_window = new Window(Context) { IsDialog = true }); } }

		public bool IsShowing { get; private set; }

		public bool Cancelable { get; private set; } = true;

		public bool CanceledOnTouchOutside { get; private set; } = true;

		public string Title { get; private set; }

		public LayoutInflater LayoutInflater { get { return new LayoutInflater(Context); } }

		public event EventHandler<DialogKeyEventArgs> KeyPress;

		public event EventHandler CancelEvent;

		public event EventHandler DismissEvent;

		public event EventHandler ShowEvent;

		protected virtual void OnCreate(Bundle savedInstanceState) { }

		protected virtual void OnStart() { }

		protected virtual void OnStop() { }

		public virtual void Show()
		{
			if (!_created)
			{
				_created = true;
				OnCreate(null);
			}
			if (IsShowing) return;
			IsShowing = true;
			OnStart();
			lock (_showing) _showing.Add(this);
			Window.Attach();
			ShowEvent?.Invoke(this, EventArgs.Empty);
			DialogShown?.Invoke(null, this);
		}

		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			lock (_showing) _showing.Remove(this);
			Window.Detach();
			OnStop();
			DismissEvent?.Invoke(this, EventArgs.Empty);
			_dismissListener?.OnDismiss(this);
		}

		public void Hide()
		{
			lock (_showing) _showing.Remove(this);
		}

		public virtual void Cancel()
		{
			CancelEvent?.Invoke(this, EventArgs.Empty);
			_cancelListener?.OnCancel(this);
			Dismiss();
		}

		public void SetCancelable(bool flag) { Cancelable = flag; }

		public void SetCanceledOnTouchOutside(bool cancel) { CanceledOnTouchOutside = cancel; }

		public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { _cancelListener = listener; }

		public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _dismissListener = listener; }

		public virtual void SetTitle(string title) { Title = title; }

		public virtual void SetTitle(int titleId) { SetTitle(Context.Resources.GetString(titleId)); }

		public void SetContentView(View view) { Window.SetContentView(view); }

		public void SetContentView(int layoutResId) { Window.SetContentView(layoutResId); }

		public View FindViewById(int id) { return Window.DecorView.FindViewById(id); }

		public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }

		public View CurrentFocus { get { return Window.CurrentFocus; } }

		/// <summary>A key press while the dialog is on top: KeyPress handlers first; an unhandled Back cancels a cancelable dialog.</summary>
		public bool DispatchKey(Keycode keyCode)
		{
			var e = new DialogKeyEventArgs(true, keyCode, new KeyEvent(KeyEventActions.Up, keyCode));
			if (KeyPress != null)
			{
				KeyPress(this, e);
				if (e.Handled) return true;
			}
			if (keyCode == Keycode.Back)
			{
				OnBackPressed();
				return true;
			}
			return false;
		}

		public virtual void OnBackPressed()
		{
			if (Cancelable) Cancel();
		}
	}

	/// <summary>What an AlertDialog builder collects; both AlertDialog kinds build from it.</summary>
	internal sealed class AlertParams
	{
		internal Context Context;
		internal int Theme;
		internal string Title;
		internal View CustomTitle;
		internal string Message;
		internal View View;
		internal int IconId;
		internal bool Cancelable = true;
		internal IDialogInterfaceOnCancelListener OnCancelListener;
		internal IDialogInterfaceOnDismissListener OnDismissListener;
		internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
			new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
		internal string[] Items;
		internal bool[] CheckedItems;
		internal int CheckedItem = -1;
		internal bool SingleChoice;
		internal bool MultiChoice;
		internal EventHandler<DialogClickEventArgs> ItemHandler;
		internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler;

		internal static EventHandler<DialogClickEventArgs> Wrap(IDialogInterfaceOnClickListener l)
		{
			return l == null ? null : (EventHandler<DialogClickEventArgs>)((s, e) => l.OnClick((IDialogInterface)s, e.Which));
		}
	}

	/// <summary>
	/// A dialog with a title, message or custom view, a list of items and up to three buttons. Its
	/// window holds TextViews for title and message, the custom view, a ListView of the items and the
	/// buttons, so a host sees and taps them like any other view.
	/// </summary>
	public class AlertDialog : Dialog
	{
		private readonly AlertParams _p;
		private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();
		private ListView _list;
		private TextView _titleView;
		private TextView _messageView;

		protected AlertDialog(Context context) : this(context, new AlertParams { Context = context }) { }

		protected AlertDialog(Context context, int theme) : this(context, new AlertParams { Context = context, Theme = theme }) { }

		internal AlertDialog(Context context, AlertParams p) : base(context, p.Theme)
		{
			_p = p;
			SetCancelable(p.Cancelable);
			SetOnCancelListener(p.OnCancelListener);
			SetOnDismissListener(p.OnDismissListener);
			Build();
		}

		private void Build()
		{
			var root = new LinearLayout(Context) { Orientation = Orientation.Vertical };
			root.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			if (_p.CustomTitle != null) root.AddView(_p.CustomTitle);
			_titleView = new TextView(Context) { Id = Android.Resource.Id.Title, Text = _p.Title ?? "" };
			if (_p.Title == null || _p.CustomTitle != null) _titleView.Visibility = ViewStates.Gone;
			root.AddView(_titleView);
			_messageView = new TextView(Context) { Id = MessageId, Text = _p.Message ?? "" };
			if (_p.Message == null) _messageView.Visibility = ViewStates.Gone;
			root.AddView(_messageView);
			if (_p.View != null)
			{
				(_p.View.Parent as ViewGroup)?.RemoveView(_p.View);
				root.AddView(_p.View);
			}
			if (_p.Items != null)
			{
				_list = new ListView(Context);
				_list.Adapter = new ArrayAdapter<string>(Context, Android.Resource.Layout.SimpleListItem1, _p.Items);
				_list.ItemClick += (s, e) => ClickItem(e.Position);
				if (_p.CheckedItem >= 0) _list.SetItemChecked(_p.CheckedItem, true);
				root.AddView(_list);
			}
			var bar = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
			foreach (var which in new[] { (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative, (int)DialogButtonType.Positive })
			{
				var button = new Button(Context) { Id = ButtonId(which) };
				_buttons[which] = button;
				if (_p.Buttons.TryGetValue(which, out var b)) button.Text = b.Text;
				else button.Visibility = ViewStates.Gone;
				button.Click += (s, e) => ButtonClicked(which);
				bar.AddView(button);
			}
			root.AddView(bar);
			Window.SetContentView(root);
			if (_p.Title != null) base.SetTitle(_p.Title);
		}

		internal const int MessageId = 0x0102000b;

		internal static int ButtonId(int which) { return 0x01020019 - which - 1; }

		private void ButtonClicked(int which)
		{
			if (_p.Buttons.TryGetValue(which, out var b))
			{
				b.Handler?.Invoke(this, new DialogClickEventArgs(which));
			}
			Dismiss();
		}

		/// <summary>The button of that kind (DialogButtonType as int); hidden when the builder set none.</summary>
		public Button GetButton(int whichButton) { return _buttons.TryGetValue(whichButton, out var b) ? b : null; }

		public Button GetButton(DialogButtonType whichButton) { return GetButton((int)whichButton); }

		public ListView ListView { get { return _list; } }

		/// <summary>The items of the list, if any.</summary>
		public IList<string> Items { get { return _p.Items; } }

		/// <summary>The checked item of a single-choice list (-1 for none).</summary>
		public int CheckedItem { get { return _p.CheckedItem; } }

		public string Message { get { return _p.Message; } }

		public View CustomView { get { return _p.View; } }

		/// <summary>A tap on an item: the item handler with its index; a plain item list then closes.</summary>
		public void ClickItem(int which)
		{
			if (_p.MultiChoice)
			{
				_p.CheckedItems[which] = !_p.CheckedItems[which];
				_p.MultiChoiceHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, _p.CheckedItems[which]));
				return;
			}
			if (_p.SingleChoice)
			{
				_p.CheckedItem = which;
				_list?.SetItemChecked(which, true);
			}
			_p.ItemHandler?.Invoke(this, new DialogClickEventArgs(which));
			if (!_p.SingleChoice) Dismiss();
		}

		public override void SetTitle(string title)
		{
			base.SetTitle(title);
			_p.Title = title;
			if (_titleView != null)
			{
				_titleView.Text = title ?? "";
				_titleView.Visibility = title == null || _p.CustomTitle != null ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void SetMessage(string message)
		{
			_p.Message = message;
			if (_messageView != null)
			{
				_messageView.Text = message ?? "";
				_messageView.Visibility = message == null ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void SetView(View view)
		{
			_p.View = view;
			Build();
		}

		public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			_p.Buttons[whichButton] = (text, handler);
			Build();
		}

		public void SetIcon(int resId) { _p.IconId = resId; }

		public class Builder : Java.Lang.Object
		{
			private readonly AlertParams _p;

			public Builder(Context context) : this(context, 0) { }

			public Builder(Context context, int themeResId) { _p = new AlertParams { Context = context, Theme = themeResId }; }

			public Context Context { get { return _p.Context; } }

			internal AlertParams Params { get { return _p; } }

			public Builder SetTitle(string title) { _p.Title = title; return this; }
			public Builder SetTitle(int titleId) { _p.Title = _p.Context.Resources.GetString(titleId); return this; }
			public Builder SetTitle(Java.Lang.ICharSequence title) { _p.Title = title?.ToString(); return this; }
			public Builder SetCustomTitle(View customTitleView) { _p.CustomTitle = customTitleView; return this; }
			public Builder SetMessage(string message) { _p.Message = message; return this; }
			public Builder SetMessage(int messageId) { _p.Message = _p.Context.Resources.GetString(messageId); return this; }
			public Builder SetMessage(Java.Lang.ICharSequence message) { _p.Message = message?.ToString(); return this; }
			public Builder SetIcon(int iconId) { _p.IconId = iconId; return this; }
			/// <summary>
			/// The drawable is ignored. Android shows it as the dialog's icon.
			/// </summary>
			public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) { return this; }
			public Builder SetView(View view) { _p.View = view; return this; }
			public Builder SetView(int layoutResId) { _p.View = new LayoutInflater(_p.Context).Inflate(layoutResId, null); return this; }
			public Builder SetCancelable(bool cancelable) { _p.Cancelable = cancelable; return this; }
			public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { _p.OnCancelListener = listener; return this; }
			public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _p.OnDismissListener = listener; return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[(int)DialogButtonType.Positive] = (text, handler); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetPositiveButton(_p.Context.Resources.GetString(textId), handler); }
			public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { return SetPositiveButton(text, AlertParams.Wrap(listener)); }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[(int)DialogButtonType.Negative] = (text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNegativeButton(_p.Context.Resources.GetString(textId), handler); }
			public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { return SetNegativeButton(text, AlertParams.Wrap(listener)); }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _p.Buttons[(int)DialogButtonType.Neutral] = (text, handler); return this; }
			public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) { return SetNeutralButton(_p.Context.Resources.GetString(textId), handler); }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _p.Items = items; _p.ItemHandler = handler; return this; }
			public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) { return SetItems(_p.Context.Resources.GetStringArray(itemsId), handler); }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
			{
				_p.Items = items; _p.CheckedItem = checkedItem; _p.SingleChoice = true; _p.ItemHandler = handler; return this;
			}
			public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
			{
				_p.Items = items; _p.CheckedItems = checkedItems ?? new bool[items.Length]; _p.MultiChoice = true; _p.MultiChoiceHandler = handler; return this;
			}
			public AlertDialog Create() { return new AlertDialog(_p.Context, _p); }
			public AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}

	/// <summary>A dialog with a message and a spinning (or counting) progress indicator.</summary>
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }

		public ProgressDialog(Context context, int theme) : base(context, theme) { }

		/// <summary>
		/// These three only store values. No progress indicator is placed in the window, unlike
		/// Android's ProgressDialog.
		/// </summary>
		public bool Indeterminate { get; set; }

		public int Progress { get; set; }

		public int Max { get; set; } = 100;

		/// <summary>
		/// The dialog stays cancelable here. Android's three-argument Show makes a dialog that Back
		/// cannot cancel.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message)
		{
			var d = new ProgressDialog(context);
			d.SetTitle(title);
			d.SetMessage(message);
			d.Show();
			return d;
		}
	}

	public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

	/// <summary>Picks a date (month from 0): UpdateDate, then the OK button raises the callback.</summary>
	public class DatePickerDialog : AlertDialog
	{
		private readonly EventHandler<DateSetEventArgs> _callback;

		public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
			: base(context, DateParams(context))
		{
			_callback = callBack;
			DatePicker = new DatePicker(context);
			DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
			// The button texts are fixed English words. Android takes them from the device
			// language's resources.
			SetButton((int)DialogButtonType.Positive, "OK", (s, e) => _callback?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
			SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
		}

		private static AlertParams DateParams(Context context) { return new AlertParams { Context = context }; }

		public DatePicker DatePicker { get; }

		public void UpdateDate(int year, int monthOfYear, int dayOfMonth) { DatePicker.UpdateDate(year, monthOfYear, dayOfMonth); }

		public void UpdateDate(DateTime date) { DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day); }

		public class DateSetEventArgs : EventArgs
		{
			public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
			public DatePicker View { get; }
			public int Year { get; }
			public int MonthOfYear { get; }
			public int DayOfMonth { get; }
			public DateTime Date { get { return new DateTime(Year, MonthOfYear + 1, DayOfMonth); } }
		}
	}

	/// <summary>Picks a time of day: UpdateTime, then the OK button raises the callback.</summary>
	public class TimePickerDialog : AlertDialog
	{
		private readonly EventHandler<TimeSetEventArgs> _callback;

		public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
			: base(context, new AlertParams { Context = context })
		{
			_callback = callBack;
			TimePicker = new TimePicker(context) { Hour = hourOfDay, Minute = minute, Is24HourView = is24HourView };
			SetButton((int)DialogButtonType.Positive, "OK", (s, e) => _callback?.Invoke(this, new TimeSetEventArgs(TimePicker, TimePicker.Hour, TimePicker.Minute)));
			SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
		}

		public TimePicker TimePicker { get; }

		public void UpdateTime(int hourOfDay, int minuteOfHour) { TimePicker.Hour = hourOfDay; TimePicker.Minute = minuteOfHour; }

		public class TimeSetEventArgs : EventArgs
		{
			public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
			public TimePicker View { get; }
			public int HourOfDay { get; }
			public int Minute { get; }
		}
	}
}

namespace Android.Support.V7.App
{
	/// <summary>The support library's AlertDialog: the same dialog as Android.App.AlertDialog, built by its own Builder.</summary>
	public class AlertDialog : Android.App.AlertDialog
	{
		internal AlertDialog(Context context, Android.App.AlertParams p) : base(context, p) { }

		protected AlertDialog(Context context) : base(context) { }

		public new class Builder : Java.Lang.Object
		{
			private readonly Android.App.AlertDialog.Builder _b;
			private readonly Context _context;

			public Builder(Context context) : this(context, 0) { }

			public Builder(Context context, int themeResId) { _context = context; _b = new Android.App.AlertDialog.Builder(context, themeResId); }

			public Context Context { get { return _context; } }

			public Builder SetTitle(string title) { _b.SetTitle(title); return this; }
			public Builder SetTitle(int titleId) { _b.SetTitle(titleId); return this; }
			public Builder SetTitle(Java.Lang.ICharSequence title) { _b.SetTitle(title); return this; }
			public Builder SetCustomTitle(View customTitleView) { _b.SetCustomTitle(customTitleView); return this; }
			public Builder SetMessage(string message) { _b.SetMessage(message); return this; }
			public Builder SetMessage(int messageId) { _b.SetMessage(messageId); return this; }
			public Builder SetMessage(Java.Lang.ICharSequence message) { _b.SetMessage(message); return this; }
			public Builder SetIcon(int iconId) { _b.SetIcon(iconId); return this; }
			public Builder SetView(View view) { _b.SetView(view); return this; }
			public Builder SetView(int layoutResId) { _b.SetView(layoutResId); return this; }
			public Builder SetCancelable(bool cancelable) { _b.SetCancelable(cancelable); return this; }
			public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { _b.SetOnCancelListener(listener); return this; }
			public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { _b.SetOnDismissListener(listener); return this; }
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { _b.SetPositiveButton(text, handler); return this; }
			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) { _b.SetPositiveButton(textId, handler); return this; }
			public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { _b.SetPositiveButton(text, listener); return this; }
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { _b.SetNegativeButton(text, handler); return this; }
			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) { _b.SetNegativeButton(textId, handler); return this; }
			public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { _b.SetNegativeButton(text, listener); return this; }
			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { _b.SetNeutralButton(text, handler); return this; }
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { _b.SetItems(items, handler); return this; }
			public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { _b.SetSingleChoiceItems(items, checkedItem, handler); return this; }
			public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) { _b.SetMultiChoiceItems(items, checkedItems, handler); return this; }
			public AlertDialog Create() { return new AlertDialog(_context, _b.Params); }
			public AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}
}
