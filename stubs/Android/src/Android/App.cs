// Stand-in for the Android/Java binding API (Android.App): Application, Activity with its lifecycle and
// back stack (ActivityHost, which a host runner or a test drives), Fragment / FragmentManager, Service,
// notifications and the manifest attributes. Dialogs are in Dialogs.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

	[Flags]
	public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

	/// <summary>The process's application object; Application.Context is the one installed (a plain one by default).</summary>
	public class Application : ContextWrapper
	{
		private static Application _instance;
		private static string _packageName;

		public Application() { }

		public static Context Context { get { return Instance; } }

		internal static Application Instance
		{
			get { return _instance ?? (_instance = new Application()); }
		}

		/// <summary>Makes the given application the process's one and calls its OnCreate.</summary>
		public static void Install(Application application)
		{
			_instance = application;
			application.OnCreate();
		}

		/// <summary>The package name: the setting ANDROID_PACKAGE_NAME, else the manifest beside the program, else the entry assembly's name.</summary>
		public static string PackageNameValue
		{
			get
			{
				if (_packageName == null)
				{
					_packageName = System.Environment.GetEnvironmentVariable("ANDROID_PACKAGE_NAME");
					var manifest = System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
					if (_packageName == null && System.IO.File.Exists(manifest))
					{
						_packageName = (string)System.Xml.Linq.XDocument.Load(manifest).Root.Attribute("package");
					}
					_packageName = _packageName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
				}
				return _packageName;
			}
			set { _packageName = value; }
		}

		public override Context ApplicationContext { get { return this; } }

		public virtual void OnCreate() { }

		public virtual void OnLowMemory() { }

		internal static readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { LifecycleCallbacks.Add(callback); }

		internal static void Notify(Action<IActivityLifecycleCallbacks> call)
		{
			foreach (var c in LifecycleCallbacks.ToList()) call(c);
		}

		public interface IActivityLifecycleCallbacks
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityDestroyed(Activity activity);
		}

		public static System.Threading.SynchronizationContext SynchronizationContext { get; } = new UiSynchronizationContext();

		private sealed class UiSynchronizationContext : System.Threading.SynchronizationContext
		{
			public override void Post(System.Threading.SendOrPostCallback d, object state) { new Handler(Looper.MainLooper).Post(() => d(state)); }

			public override void Send(System.Threading.SendOrPostCallback d, object state)
			{
				if (Looper.MainLooper.IsCurrentThread) { d(state); return; }
				using (var done = new System.Threading.ManualResetEventSlim())
				{
					new Handler(Looper.MainLooper).Post(() => { try { d(state); } finally { done.Set(); } });
					done.Wait();
				}
			}
		}
	}

	internal enum LifeState { Initialized, Created, Started, Resumed, Destroyed }

	/// <summary>
	/// The phone's side of activities (stand-in for the system's activity manager): the back stack,
	/// starting activities and services by intent, and what a host runner or a test uses to drive them.
	/// StartActivity and Finish from app code are queued on the UI loop, as on a phone; Start and Back
	/// from the host run at once.
	/// </summary>
	public static class ActivityHost
	{
		private static readonly List<Activity> _stack = new List<Activity>();
		private static readonly List<Service> _services = new List<Service>();

		/// <summary>Activities from the bottom of the back stack to the top.</summary>
		public static IList<Activity> Activities { get { return _stack.ToList(); } }

		/// <summary>The activity on top, or null when none is running.</summary>
		public static Activity Current { get { return _stack.LastOrDefault(); } }

		/// <summary>Intents that no activity of the app handles (e-mail, viewers...), in the order sent.</summary>
		public static IList<Intent> ExternalIntents { get; } = new List<Intent>();

		public static IList<Service> Services { get { return _services.ToList(); } }

		/// <summary>Raised when an activity has been created and resumed.</summary>
		public static event EventHandler<Activity> ActivityStarted;

		/// <summary>Starts the activity the intent names now, on the calling thread (which becomes the UI thread).</summary>
		public static Activity Start(Intent intent)
		{
			Looper.PrepareMainLooper();
			return Launch(null, intent, -1);
		}

		public static T Start<T>() where T : Activity
		{
			return (T)Start(new Intent(Application.Context, typeof(T)));
		}

		/// <summary>The Back key: the top activity's OnBackPressed (which finishes it unless it says otherwise), then the loop runs.</summary>
		public static void Back()
		{
			var top = Current;
			if (top != null)
			{
				top.OnBackPressed();
				Looper.MainLooper.RunPending();
			}
		}

		/// <summary>Finishes every activity (the user left the app).</summary>
		public static void FinishAll()
		{
			foreach (var activity in _stack.AsEnumerable().Reverse().ToList())
			{
				activity.Finish();
			}
			Looper.MainLooper.RunPending();
		}

		internal static void StartActivity(Context from, Intent intent, int requestCode)
		{
			var caller = from as Activity;
			new Handler(Looper.MainLooper).Post(() => Launch(caller, intent, requestCode));
		}

		private static Type FindActivityType(Intent intent)
		{
			if (intent.Component?.Type != null)
			{
				return intent.Component.Type;
			}
			if (intent.Action == null)
			{
				return null;
			}
			return AllTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
				&& t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions.Contains(intent.Action)));
		}

		internal static IEnumerable<Type> AllTypes()
		{
			return Java.Lang.Class.LoadedTypes();
		}

		private static Activity Launch(Activity caller, Intent intent, int requestCode)
		{
			var type = FindActivityType(intent);
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
			{
				ExternalIntents.Add(intent);
				return null;
			}

			if ((intent.Flags & ActivityFlags.ClearTask) != 0)
			{
				foreach (var a in _stack.ToList()) Destroy(a, false);
			}
			var existing = _stack.LastOrDefault(a => a.GetType() == type);
			if (existing != null && ((intent.Flags & ActivityFlags.ClearTop) != 0 || ((intent.Flags & ActivityFlags.SingleTop) != 0 && existing == Current)))
			{
				foreach (var a in _stack.SkipWhile(a => a != existing).Skip(1).Reverse().ToList()) Destroy(a, false);
				existing.Intent = intent;
				existing.OnNewIntentInternal(intent);
				existing.BringToFront();
				return existing;
			}

			var previous = Current;
			previous?.PerformPause();

			var activity = (Activity)Activator.CreateInstance(type, true);
			activity.Intent = intent;
			activity.Caller = caller;
			activity.RequestCode = requestCode;
			_stack.Add(activity);
			activity.PerformCreate(null);
			if (!activity.IsFinishing)
			{
				activity.PerformStart();
				activity.PerformPostCreate(null);
				activity.PerformResume();
			}
			if (previous != null && previous.State != LifeState.Destroyed)
			{
				previous.PerformStop();
				if (previous.HasNoHistory)
				{
					Destroy(previous, false);
				}
			}
			ActivityStarted?.Invoke(null, activity);
			return activity;
		}

		internal static void Finish(Activity activity)
		{
			new Handler(Looper.MainLooper).Post(() => Destroy(activity, true));
		}

		private static void Destroy(Activity activity, bool resumeNext)
		{
			if (activity.State == LifeState.Destroyed)
			{
				return;
			}
			bool wasTop = activity == Current;
			activity.PerformPause();
			activity.PerformStop();
			activity.PerformDestroy();
			_stack.Remove(activity);
			var top = Current;
			if (resumeNext && wasTop && top != null)
			{
				if (activity.RequestCode >= 0 && activity.Caller == top)
				{
					top.DeliverResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
				}
				top.PerformRestart();
			}
		}

		internal static ComponentName StartService(Context from, Intent intent)
		{
			var type = intent.Component?.Type ?? AllTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t)
				&& t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions.Contains(intent.Action)));
			if (type == null)
			{
				return null;
			}
			new Handler(Looper.MainLooper).Post(() =>
			{
				var service = _services.FirstOrDefault(s => s.GetType() == type);
				if (service == null)
				{
					service = (Service)Activator.CreateInstance(type, true);
					_services.Add(service);
					service.OnCreate();
				}
				service.OnStartCommand(intent, 0, ++service.StartId);
			});
			return new ComponentName(from, type);
		}

		internal static bool StopService(Intent intent)
		{
			var type = intent.Component?.Type ?? AllTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t)
				&& t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions.Contains(intent.Action)));
			var service = _services.FirstOrDefault(s => s.GetType() == type);
			if (service == null)
			{
				return false;
			}
			_services.Remove(service);
			new Handler(Looper.MainLooper).Post(service.OnDestroy);
			return true;
		}
	}

	/// <summary>One screen of the app, with its window, fragments, options menu and lifecycle.</summary>
	public class Activity : ContextThemeWrapper
	{
		private Window _window;
		private FragmentManager _fragmentManager;
		private LayoutInflater _layoutInflater;
		private IMenu _menu;
		private string _title;

		public Activity() { }

		internal LifeState State { get; private set; }

		internal Activity Caller { get; set; }

		internal int RequestCode { get; set; } = -1;

		internal Result ResultCode { get; private set; } = Result.Canceled;

		internal Intent ResultData { get; private set; }

		internal bool HasNoHistory
		{
			get { return GetType().GetCustomAttributes<ActivityAttribute>(true).Any(a => a.NoHistory) || ((Intent?.Flags ?? 0) & ActivityFlags.NoHistory) != 0; }
		}

		public Intent Intent { get; set; }

		public Application Application { get { return Application.Instance; } }

		public Window Window { get { return _window ?? (_window = new Window(this)); } }

		public FragmentManager FragmentManager { get { return _fragmentManager ?? (_fragmentManager = new FragmentManager(this)); } }

		public LayoutInflater LayoutInflater { get { return _layoutInflater ?? (_layoutInflater = new LayoutInflater(this)); } }

		public MenuInflater MenuInflater { get { return new MenuInflater(this); } }

		public View CurrentFocus { get { return Window.CurrentFocus; } }

		public bool IsFinishing { get; private set; }

		public bool IsDestroyed { get { return State == LifeState.Destroyed; } }

		/// <summary>True while the activity is on top and resumed.</summary>
		public bool IsResumed { get { return State == LifeState.Resumed; } }

		public bool IsTaskRoot { get { return ActivityHost.Activities.FirstOrDefault() == this; } }

		public Activity Parent { get { return null; } }

		public ComponentName ComponentName { get { return new ComponentName(this, GetType()); } }

		public string Title
		{
			get { return _title ?? GetType().GetCustomAttributes<ActivityAttribute>(true).Select(a => a.Label).FirstOrDefault(); }
			set { _title = value; OnTitleChanged(value); }
		}

		public void SetTitle(int titleId) { Title = Resources.GetString(titleId); }

		/// <summary>Shows the title in the action bar.</summary>
		protected virtual void OnTitleChanged(string title) { ActionBar.Title = title; }

		public ActionBar ActionBar { get; } = new ActionBar();

		/// <summary>True once MoveTaskToBack has sent the app to the background.</summary>
		public bool IsInBackground { get; private set; }

		public virtual void SetContentView(int layoutResID)
		{
			Window.SetContentView(LayoutInflater.Inflate(layoutResID, null));
		}

		public virtual void SetContentView(View view) { Window.SetContentView(view); }

		public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.SetContentView(view); }

		public View FindViewById(int id) { return Window.DecorView.FindViewById(id); }

		public T FindViewById<T>(int id) where T : View { return (T)Window.DecorView.FindViewById(id); }

		public void RunOnUiThread(Action action)
		{
			if (Looper.MainLooper.IsCurrentThread) action();
			else new Handler(Looper.MainLooper).Post(action);
		}

		public void RunOnUiThread(Java.Lang.IRunnable action) { RunOnUiThread(action.Run); }

		public virtual void StartActivityForResult(Intent intent, int requestCode) { ActivityHost.StartActivity(this, intent, requestCode); }

		public virtual void StartActivityForResult(Type activityType, int requestCode) { StartActivityForResult(new Intent(this, activityType), requestCode); }

		public void StartActivity(Type type) { StartActivity(new Intent(this, type)); }

		public void SetResult(Result resultCode) { ResultCode = resultCode; }

		public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

		public virtual void Finish()
		{
			if (IsFinishing) return;
			IsFinishing = true;
			ActivityHost.Finish(this);
		}

		public bool MoveTaskToBack(bool nonRoot)
		{
			if (!nonRoot && !IsTaskRoot) return false;
			IsInBackground = true;
			PerformPause();
			PerformStop();
			return true;
		}

		public void OverridePendingTransition(int enterAnim, int exitAnim) { }

		public virtual void InvalidateOptionsMenu()
		{
			if (State == LifeState.Resumed) BuildOptionsMenu();
		}

		/// <summary>Selects the options-menu item (or the Home/Up button, Android.Resource.Id.Home) as a tap would.</summary>
		public bool PerformOptionsItem(int itemId)
		{
			var item = _menu?.FindItem(itemId) ?? new MenuItem(itemId, null);
			if (OnOptionsItemSelected(item)) return true;
			return FragmentManager.Added.Any(f => f.HasOptionsMenu && f.OnOptionsItemSelected(item));
		}

		private void BuildOptionsMenu()
		{
			var menu = new Menu(this);
			if (!OnCreateOptionsMenu(menu)) { _menu = null; return; }
			foreach (var f in FragmentManager.Added.Where(f => f.HasOptionsMenu)) f.OnCreateOptionsMenu(menu, MenuInflater);
			OnPrepareOptionsMenu(menu);
			foreach (var f in FragmentManager.Added.Where(f => f.HasOptionsMenu)) f.OnPrepareOptionsMenu(menu);
			_menu = menu;
		}

		internal void BringToFront()
		{
			if (State != LifeState.Resumed) PerformRestart();
		}

		internal void DeliverResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }

		internal void PerformCreate(Bundle state)
		{
			OnCreate(state);
			State = LifeState.Created;
			Application.Notify(c => c.OnActivityCreated(this, state));
			FragmentManager.MoveTo(LifeState.Created);
		}

		internal void PerformStart()
		{
			OnStart();
			State = LifeState.Started;
			Application.Notify(c => c.OnActivityStarted(this));
			FragmentManager.ExecutePendingTransactions();
			FragmentManager.MoveTo(LifeState.Started);
		}

		internal void PerformPostCreate(Bundle state) { OnPostCreate(state); }

		internal void PerformResume()
		{
			IsInBackground = false;
			OnResume();
			State = LifeState.Resumed;
			Application.Notify(c => c.OnActivityResumed(this));
			FragmentManager.MoveTo(LifeState.Resumed);
			OnPostResume();
			BuildOptionsMenu();
			Window.Attach();
		}

		internal void PerformRestart()
		{
			if (State == LifeState.Created)
			{
				OnRestart();
				PerformStart();
			}
			if (State == LifeState.Started) PerformResume();
		}

		internal void PerformPause()
		{
			if (State != LifeState.Resumed) return;
			FragmentManager.MoveTo(LifeState.Started);
			OnPause();
			State = LifeState.Started;
			Application.Notify(c => c.OnActivityPaused(this));
		}

		internal void PerformStop()
		{
			if (State != LifeState.Started) return;
			FragmentManager.MoveTo(LifeState.Created);
			OnStop();
			State = LifeState.Created;
			Application.Notify(c => c.OnActivityStopped(this));
		}

		internal void PerformDestroy()
		{
			FragmentManager.MoveTo(LifeState.Destroyed);
			OnDestroy();
			State = LifeState.Destroyed;
			Application.Notify(c => c.OnActivityDestroyed(this));
			foreach (var d in Dialog.ShowingDialogs.Where(d => d.Context == this).ToList()) d.Dismiss();
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnPostCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnRestart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPostResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnSaveInstanceState(Bundle outState) { }
		protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		internal void OnNewIntentInternal(Intent intent) { OnNewIntent(intent); }

		public virtual void OnBackPressed()
		{
			if (!FragmentManager.PopBackStackImmediate())
			{
				Finish();
			}
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnPrepareOptionsMenu(IMenu menu) { return true; }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Back) { OnBackPressed(); return true; }
			return false;
		}
		public virtual void OnAttachedToWindow() { }
		public virtual void OnLowMemory() { }
	}

	/// <summary>The action bar of an activity: its title, icon and Up button state.</summary>
	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public bool IsShowing { get; private set; } = true;
		public bool DisplayHomeAsUp { get; private set; }
		public int IconResource { get; private set; }
		public void Show() { IsShowing = true; }
		public void Hide() { IsShowing = false; }
		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { DisplayHomeAsUp = showHomeAsUp; }
		public void SetIcon(int resId) { IconResource = resId; }
		public void SetIcon(Android.Graphics.Drawables.Drawable icon) { }
		public void SetHomeAsUpIndicator(int resId) { }
		public void SetHomeAsUpIndicator(Android.Graphics.Drawables.Drawable indicator) { }
		public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
		public View CustomView { get; private set; }
	}

	/// <summary>A part of an activity's screen with its own view and lifecycle, following its activity's.</summary>
	public class Fragment : Java.Lang.Object
	{
		public Fragment() { }

		internal LifeState State { get; set; }

		internal int ContainerId { get; set; }

		private bool _activityCreatedPending;

		public Activity Activity { get; internal set; }

		public Context Context { get { return Activity; } }

		public View View { get; internal set; }

		public Bundle Arguments { get; set; }

		public int Id { get; internal set; }

		public string Tag { get; internal set; }

		public bool IsAdded { get { return Activity != null && State != LifeState.Destroyed && FragmentManager != null && FragmentManager.Added.Contains(this); } }

		public bool IsVisible { get { return IsAdded && !IsHidden && View != null; } }

		public bool IsHidden { get; internal set; }

		public bool IsResumed { get { return State == LifeState.Resumed; } }

		public bool HasOptionsMenu { get; private set; }

		public FragmentManager FragmentManager { get; internal set; }

		public Resources Resources { get { return Activity.Resources; } }

		public LayoutInflater LayoutInflater { get { return Activity.LayoutInflater; } }

		public string GetString(int resId) { return Resources.GetString(resId); }

		public void SetHasOptionsMenu(bool hasMenu)
		{
			HasOptionsMenu = hasMenu;
			Activity?.InvalidateOptionsMenu();
		}

		public void StartActivity(Intent intent) { Activity.StartActivity(intent); }

		public void StartActivityForResult(Intent intent, int requestCode) { Activity.StartActivityForResult(intent, requestCode); }

		public virtual void OnAttach(Activity activity) { }
		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnSaveInstanceState(Bundle outState) { }
		public virtual void OnHiddenChanged(bool hidden) { }
		public virtual void OnConfigurationChanged(Configuration newConfig) { }
		public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual void OnPrepareOptionsMenu(IMenu menu) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
		public virtual void OnLowMemory() { }

		/// <summary>Creates the view (placing it in its container) and runs the lifecycle up to the target state.</summary>
		internal void MoveTo(LifeState target, ViewGroup inflatedParent = null)
		{
			if (target == LifeState.Destroyed)
			{
				if (State == LifeState.Resumed) { OnPause(); State = LifeState.Started; }
				if (State == LifeState.Started) { OnStop(); State = LifeState.Created; }
				if (State == LifeState.Created)
				{
					if (View != null)
					{
						OnDestroyView();
						(View.Parent as ViewGroup)?.RemoveView(View);
						View = null;
					}
					OnDestroy();
					OnDetach();
				}
				State = LifeState.Destroyed;
				return;
			}
			if (State == LifeState.Initialized && target >= LifeState.Created)
			{
				OnAttach(Activity);
				OnAttach((Context)Activity);
				OnCreate(null);
				var container = inflatedParent ?? (ContainerId != 0 ? Activity.FindViewById(ContainerId) as ViewGroup : null);
				View = OnCreateView(Activity.LayoutInflater, container, null);
				if (View != null)
				{
					if (container != null && View.Parent == null) container.AddView(View);
					if (IsHidden) View.Visibility = ViewStates.Gone;
					OnViewCreated(View, null);
				}
				State = LifeState.Created;
				_activityCreatedPending = true;
			}
			// As on a phone, a fragment made while its activity is still in OnCreate (a <fragment> tag)
			// hears OnActivityCreated only once the activity's OnCreate has returned.
			if (State == LifeState.Created && _activityCreatedPending && Activity.State != LifeState.Initialized)
			{
				_activityCreatedPending = false;
				OnActivityCreated(null);
			}
			if (_activityCreatedPending) return;
			if (State == LifeState.Created && target >= LifeState.Started) { OnStart(); State = LifeState.Started; }
			if (State == LifeState.Started && target == LifeState.Resumed) { OnResume(); State = LifeState.Resumed; }
			if (State == LifeState.Resumed && target < LifeState.Resumed) { OnPause(); State = LifeState.Started; }
			if (State == LifeState.Started && target < LifeState.Started) { OnStop(); State = LifeState.Created; }
		}

		public static Fragment Instantiate(Context context, string fname)
		{
			return (Fragment)Activator.CreateInstance(Java.Lang.Class.FindType(fname), true);
		}
	}

	/// <summary>A fragment that shows a list (its view holds a ListView with id android:id/list).</summary>
	public class ListFragment : Fragment
	{
		private Android.Widget.IListAdapter _adapter;

		public Android.Widget.ListView ListView
		{
			get { return View?.FindViewById<Android.Widget.ListView>(Android.Resource.Id.List) ?? View as Android.Widget.ListView; }
		}

		public Android.Widget.IListAdapter ListAdapter
		{
			get { return _adapter; }
			set { SetListAdapter(value); }
		}

		public void SetListAdapter(Android.Widget.IListAdapter adapter)
		{
			_adapter = adapter;
			var list = ListView;
			if (list != null) list.Adapter = adapter;
		}

		public int SelectedItemPosition { get { return ListView?.SelectedItemPosition ?? -1; } }

		public void SetSelection(int position) { ListView?.SetSelection(position); }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var root = new Android.Widget.FrameLayout(Activity);
			var list = new Android.Widget.ListView(Activity) { Id = Android.Resource.Id.List };
			root.AddView(list);
			return root;
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			var list = ListView;
			if (list != null)
			{
				if (_adapter != null) list.Adapter = _adapter;
				list.ItemClick += (s, e) => OnListItemClick(list, e.View, e.Position, e.Id);
			}
		}

		public virtual void OnListItemClick(Android.Widget.ListView l, View v, int position, long id) { }
	}

	/// <summary>The fragments of one activity; transactions run on the UI loop, or at once through ExecutePendingTransactions.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		private readonly Activity _activity;
		private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
		private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();

		internal FragmentManager(Activity activity) { _activity = activity; }

		internal List<Fragment> Added { get; } = new List<Fragment>();

		/// <summary>The fragments added, in the order added.</summary>
		public IList<Fragment> Fragments { get { return Added.ToList(); } }

		public FragmentTransaction BeginTransaction() { return new FragmentTransaction(this); }

		public Fragment FindFragmentById(int id) { return Added.LastOrDefault(f => f.Id == id); }

		public T FindFragmentById<T>(int id) where T : Fragment { return (T)FindFragmentById(id); }

		public Fragment FindFragmentByTag(string tag) { return Added.LastOrDefault(f => f.Tag == tag); }

		public T FindFragmentByTag<T>(string tag) where T : Fragment { return (T)FindFragmentByTag(tag); }

		internal void Enqueue(FragmentTransaction transaction)
		{
			_pending.Add(transaction);
			new Handler(Looper.MainLooper).Post(() => ExecutePendingTransactions());
		}

		public bool ExecutePendingTransactions()
		{
			bool any = false;
			while (_pending.Count > 0)
			{
				var t = _pending[0];
				_pending.RemoveAt(0);
				Run(t, false);
				any = true;
			}
			return any;
		}

		public bool PopBackStackImmediate()
		{
			ExecutePendingTransactions();
			if (_backStack.Count == 0) return false;
			var t = _backStack[_backStack.Count - 1];
			_backStack.RemoveAt(_backStack.Count - 1);
			Run(t, true);
			return true;
		}

		private void Run(FragmentTransaction t, bool reverse)
		{
			var ops = reverse ? t.Ops.AsEnumerable().Reverse() : t.Ops;
			foreach (var op in ops)
			{
				var kind = op.Kind;
				if (reverse) kind = kind == FragmentTransaction.OpKind.Add ? FragmentTransaction.OpKind.Remove
					: kind == FragmentTransaction.OpKind.Remove ? FragmentTransaction.OpKind.Add
					: kind == FragmentTransaction.OpKind.Show ? FragmentTransaction.OpKind.Hide
					: kind == FragmentTransaction.OpKind.Hide ? FragmentTransaction.OpKind.Show : kind;
				switch (kind)
				{
					case FragmentTransaction.OpKind.Add:
						if (op.Fragment.State == LifeState.Destroyed) op.Fragment.State = LifeState.Initialized;
						Attach(op.Fragment, op.ContainerId, op.Tag, null);
						break;
					case FragmentTransaction.OpKind.Remove:
						Remove(op.Fragment);
						break;
					case FragmentTransaction.OpKind.Show:
						op.Fragment.IsHidden = false;
						if (op.Fragment.View != null) op.Fragment.View.Visibility = ViewStates.Visible;
						op.Fragment.OnHiddenChanged(false);
						break;
					case FragmentTransaction.OpKind.Hide:
						op.Fragment.IsHidden = true;
						if (op.Fragment.View != null) op.Fragment.View.Visibility = ViewStates.Gone;
						op.Fragment.OnHiddenChanged(true);
						break;
				}
			}
			if (!reverse && t.BackStackName != null) _backStack.Add(t);
			if (_activity.IsResumed) _activity.InvalidateOptionsMenu();
		}

		/// <summary>Adds the fragment and brings it to the activity's state (the layout inflater calls this for &lt;fragment&gt;).</summary>
		internal void Attach(Fragment fragment, int containerId, string tag, ViewGroup inflatedParent)
		{
			fragment.Activity = _activity;
			fragment.FragmentManager = this;
			fragment.Id = fragment.Id != 0 && containerId == 0 ? fragment.Id : containerId;
			fragment.ContainerId = inflatedParent == null ? containerId : 0;
			if (tag != null) fragment.Tag = tag;
			if (!Added.Contains(fragment)) Added.Add(fragment);
			var target = _activity.State == LifeState.Initialized ? LifeState.Created : _activity.State;
			fragment.MoveTo(target, inflatedParent);
		}

		internal void Remove(Fragment fragment)
		{
			Added.Remove(fragment);
			fragment.MoveTo(LifeState.Destroyed);
		}

		internal void MoveTo(LifeState state)
		{
			foreach (var f in Added.ToList()) f.MoveTo(state);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		internal enum OpKind { Add, Remove, Show, Hide }

		internal sealed class Op
		{
			public OpKind Kind;
			public Fragment Fragment;
			public int ContainerId;
			public string Tag;
		}

		private readonly FragmentManager _manager;
		private bool _committed;

		internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

		internal List<Op> Ops { get; } = new List<Op>();

		internal string BackStackName { get; private set; }

		public FragmentTransaction Add(int containerViewId, Fragment fragment) { return Add(containerViewId, fragment, null); }

		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
		{
			Ops.Add(new Op { Kind = OpKind.Add, Fragment = fragment, ContainerId = containerViewId, Tag = tag });
			return this;
		}

		public FragmentTransaction Add(Fragment fragment, string tag) { return Add(0, fragment, tag); }

		public FragmentTransaction Replace(int containerViewId, Fragment fragment) { return Replace(containerViewId, fragment, null); }

		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
		{
			foreach (var f in _manager.Added.Where(f => f.Id == containerViewId).ToList())
			{
				Ops.Add(new Op { Kind = OpKind.Remove, Fragment = f });
			}
			return Add(containerViewId, fragment, tag);
		}

		public FragmentTransaction Remove(Fragment fragment) { Ops.Add(new Op { Kind = OpKind.Remove, Fragment = fragment }); return this; }

		public FragmentTransaction Show(Fragment fragment) { Ops.Add(new Op { Kind = OpKind.Show, Fragment = fragment }); return this; }

		public FragmentTransaction Hide(Fragment fragment) { Ops.Add(new Op { Kind = OpKind.Hide, Fragment = fragment }); return this; }

		public int Commit()
		{
			if (_committed) throw new Java.Lang.IllegalStateException("commit already called");
			_committed = true;
			_manager.Enqueue(this);
			return 0;
		}
	}

	/// <summary>A background service of the app; StartService creates it and calls OnStartCommand on the UI loop.</summary>
	public abstract class Service : ContextWrapper
	{
		internal int StartId;

		public Notification ForegroundNotification { get; private set; }

		public virtual void OnCreate() { }

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) { return StartCommandResult.Sticky; }

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnDestroy() { }

		public void StartForeground(int id, Notification notification) { ForegroundNotification = notification; NotificationManager.Posted[id] = notification; }
	}

	public class Notification : Java.Lang.Object
	{
		public string ContentTitle { get; internal set; }
		public string ContentText { get; internal set; }
		public int SmallIcon { get; internal set; }
		public bool Ongoing { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }

		public class Builder : Java.Lang.Object
		{
			private readonly Notification _n = new Notification();
			public Builder(Context context) { }
			public Builder SetContentTitle(string title) { _n.ContentTitle = title; return this; }
			public Builder SetContentText(string text) { _n.ContentText = text; return this; }
			public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
			public Builder SetOngoing(bool ongoing) { _n.Ongoing = ongoing; return this; }
			public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
			public Notification Build() { return _n; }
		}
	}

	/// <summary>Notifications posted, by id (the host can show them).</summary>
	public class NotificationManager : Java.Lang.Object
	{
		public static Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();
		public void Notify(int id, Notification notification) { Posted[id] = notification; }
		public void Cancel(int id) { Posted.Remove(id); }
	}

	[Flags]
	public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

	public sealed class PendingIntent : Java.Lang.Object
	{
		private PendingIntent(Context context, Intent intent) { Context = context; Intent = intent; }
		public Context Context { get; }
		public Intent Intent { get; }
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return new PendingIntent(context, intent); }
		public void Send() { Context.StartActivity(Intent); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public bool HardwareAccelerated { get; set; }
		public bool Exported { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
		public string Name { get; set; }
		public string Label { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
	}
}
