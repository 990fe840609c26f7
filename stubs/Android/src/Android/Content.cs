// Stand-in for the Android/Java binding API (Android.Content, Android.Content.PM): Context, Intent,
// broadcasts (delivered on the UI-thread loop), content providers and the manifest attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
	/// <summary>
	/// What every Context offers. The app-wide state (resources, broadcast receivers, services, data
	/// folders) is shared by all contexts of the process.
	/// </summary>
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";
		public const string InputMethodService = "input_method";
		public const string LocationService = "location";
		public const string SensorService = "sensor";
		public const string TelephonyService = "phone";
		public const string WifiService = "wifi";
		public const string BluetoothService = "bluetooth";
		public const string AccountService = "account";
		public const string NotificationService = "notification";
		public const string ConnectivityService = "connectivity";

		private static readonly object _servicesLock = new object();
		private static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
		private static readonly Resources _resources = new Resources();

		public virtual Resources Resources { get { return _resources; } }

		public virtual string PackageName { get { return Application.PackageNameValue; } }

		public virtual Context ApplicationContext { get { return Application.Context; } }

		public virtual Context BaseContext { get { return Application.Context; } }

		public virtual ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();

		public virtual Resources.Theme Theme { get; } = new Resources.Theme();

		public virtual ContentResolver ContentResolver { get { return ContentResolver.Instance; } }

		/// <summary>The app's private files folder (ANDROID_DATA_DIR or a folder under the temp folder).</summary>
		public virtual Java.IO.File FilesDir { get { return DataFolder("files"); } }

		private Java.IO.File DataFolder(string name)
		{
			var root = System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR")
				?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data", PackageName);
			var dir = new Java.IO.File(System.IO.Path.Combine(root, name));
			dir.Mkdirs();
			return dir;
		}

		/// <summary>The system services the app asks for, one per process (a layout inflater per context).</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			if (name == LayoutInflaterService)
			{
				return new LayoutInflater(this);
			}
			lock (_servicesLock)
			{
				if (!_services.TryGetValue(name, out var service))
				{
					service = CreateService(name);
					if (service != null)
					{
						_services[name] = service;
					}
				}
				return service;
			}
		}

		/// <summary>Replaces a system service for the whole process (e.g. a fed location manager).</summary>
		public static void SetSystemService(string name, Java.Lang.Object service)
		{
			lock (_servicesLock)
			{
				_services[name] = service;
			}
		}

		private static Java.Lang.Object CreateService(string name)
		{
			switch (name)
			{
				case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
				case LocationService: return new Android.Locations.LocationManager();
				case SensorService: return new Android.Hardware.SensorManager();
				case TelephonyService: return new Android.Telephony.TelephonyManager();
				case WifiService: return new Android.Net.Wifi.WifiManager();
				case BluetoothService: return new Android.Bluetooth.BluetoothManager();
				case AccountService: return Android.Accounts.AccountManager.Instance;
				case NotificationService: return new NotificationManager();
				case ConnectivityService: return new Android.Net.ConnectivityManager();
				default: return null;
			}
		}

		public virtual void StartActivity(Intent intent) { ActivityHost.StartActivity(this, intent, -1); }

		public virtual ComponentName StartService(Intent service) { return ActivityHost.StartService(this, service); }

		public virtual bool StopService(Intent service) { return ActivityHost.StopService(service); }

		public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { return Broadcasts.Register(this, receiver, filter); }

		public virtual void UnregisterReceiver(BroadcastReceiver receiver) { Broadcasts.Unregister(receiver); }

		public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs)
		{
			var table = Resources.Table;
			var values = new string[attrs.Length];
			for (int i = 0; i < attrs.Length; i++)
			{
				if (set == null || !table.Names.TryGetValue(attrs[i], out var name))
				{
					continue;
				}
				for (int j = 0; j < set.AttributeCount; j++)
				{
					if (set.GetAttributeName(j) == name.Name)
					{
						values[i] = set.GetAttributeValue(j);
					}
				}
			}
			return new TypedArray(Resources, values);
		}

		public TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
		{
			// defStyleAttr and defStyleRes are ignored here, unlike Android, which uses them for
			// attributes the set leaves out.
			return ObtainStyledAttributes(set, attrs);
		}

		public string GetString(int resId) { return Resources.GetString(resId); }

		public string GetString(int resId, params Java.Lang.Object[] formatArgs) { return Resources.GetString(resId, formatArgs); }

		/// <summary>
		/// The theme id is ignored in this stub, unlike Android, which sets the context's theme.
		/// </summary>
		public virtual void SetTheme(int resid) { }
	}

	public enum FileCreationMode { Private = 0, Append = 32768 }

	public class ContextWrapper : Context
	{
		private Context _base;

		public ContextWrapper() { }

		public ContextWrapper(Context @base) { _base = @base; }

		public override Context BaseContext { get { return _base ?? Application.Context; } }

		protected void AttachBaseContext(Context @base) { _base = @base; }
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		int GetInt(string key, int defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor PutInt(string key, int value);
		bool Commit();
		void Apply();
	}

	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
	{
		private static readonly Dictionary<string, SharedPreferences> _all = new Dictionary<string, SharedPreferences>();
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static SharedPreferences Get(string name)
		{
			lock (_all)
			{
				return _all.TryGetValue(name, out var p) ? p : (_all[name] = new SharedPreferences());
			}
		}

		private T Read<T>(string key, T def) { lock (_values) return _values.TryGetValue(key, out var v) && v is T t ? t : def; }
		private ISharedPreferencesEditor Write(string key, object value) { lock (_values) _values[key] = value; return this; }
		public string GetString(string key, string defValue) { return Read(key, defValue); }
		public bool GetBoolean(string key, bool defValue) { return Read(key, defValue); }
		public int GetInt(string key, int defValue) { return Read(key, defValue); }
		/// <summary>
		/// Edit returns this same object, so each Put takes effect at once, unlike Android, where
		/// edits apply only on Commit or Apply.
		/// </summary>
		public ISharedPreferencesEditor Edit() { return this; }
		public ISharedPreferencesEditor PutString(string key, string value) { return Write(key, value); }
		public ISharedPreferencesEditor PutBoolean(string key, bool value) { return Write(key, value); }
		public ISharedPreferencesEditor PutInt(string key, int value) { return Write(key, value); }
		/// <summary>
		/// Commit always reports true and values live only in memory, unlike Android, which writes
		/// them to storage and can fail.
		/// </summary>
		public bool Commit() { return true; }
		public void Apply() { }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName(Context context, Type type) { PackageName = context?.PackageName; Type = type; }
		public ComponentName(string package, string className) { PackageName = package; Type = Java.Lang.Class.FindType(className); }
		public string PackageName { get; }
		public Type Type { get; }
		public string ClassName { get { return Type?.FullName; } }
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x00008000,
		ReorderToFront = 0x00020000, NoAnimation = 0x00010000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2,
	}

	/// <summary>A message to start an activity or service, or to broadcast: action, target type, data and extras.</summary>
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		private Bundle _extras;

		public Intent() { }

		public Intent(string action) { Action = action; }

		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

		public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }

		public Intent(Context packageContext, Java.Lang.Class cls) { Component = new ComponentName(packageContext, cls.Type); }

		public Intent(Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Component = o.Component; Flags = o.Flags;
			if (o._extras != null) _extras = new Bundle(o._extras);
			Categories.AddRange(o.Categories);
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public string Type { get; set; }

		public ComponentName Component { get; set; }

		public ActivityFlags Flags { get; set; }

		public List<string> Categories { get; } = new List<string>();

		public Bundle Extras { get { return _extras; } }

		private Bundle ExtrasForWrite { get { return _extras ?? (_extras = new Bundle()); } }

		public Intent SetType(string type) { Type = type; return this; }

		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }

		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

		public Intent AddCategory(string category) { Categories.Add(category); return this; }

		public Intent PutExtra(string name, string value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, int value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, long value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, bool value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, double value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, float value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, string[] value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, int[] value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, Bundle value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutExtra(string name, IParcelable value) { ExtrasForWrite.PutRaw(name, value); return this; }
		public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { ExtrasForWrite.PutRaw(name, value); return this; }

		private T Read<T>(string name, T defaultValue) { return _extras != null && _extras.GetRaw(name) is T t ? t : defaultValue; }

		public string GetStringExtra(string name) { return Read<string>(name, null); }
		public int GetIntExtra(string name, int defaultValue) { return Read(name, defaultValue); }
		public bool GetBooleanExtra(string name, bool defaultValue) { return Read(name, defaultValue); }
		public Java.Lang.Object GetParcelableExtra(string name) { return Read<object>(name, null) as Java.Lang.Object; }
		public IList<IParcelable> GetParcelableArrayListExtra(string name) { return Read<IList<IParcelable>>(name, null); }

		public override string ToString()
		{
			return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Component != null ? "cmp=" + Component.ClassName + " " : "")
				+ (Type != null ? "typ=" + Type + " " : "") + (Data != null ? "dat=" + Data + " " : "") + (_extras != null ? "(has extras) " : "") + "}";
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		private readonly List<string> _actions = new List<string>();

		public IntentFilter() { }

		public IntentFilter(string action) { _actions.Add(action); }

		public void AddAction(string action) { _actions.Add(action); }

		/// <summary>
		/// The category is ignored and only actions decide a match, unlike Android, where the
		/// filter's categories also take part.
		/// </summary>
		public void AddCategory(string category) { }

		public bool HasAction(string action) { return _actions.Contains(action); }

		public IEnumerable<string> Actions { get { return _actions; } }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	/// <summary>The process's broadcast receivers; a sent broadcast reaches each matching receiver on the UI thread.</summary>
	public static class Broadcasts
	{
		private static readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> _registrations =
			new List<(Context, BroadcastReceiver, IntentFilter)>();

		private static readonly Dictionary<string, Intent> _sticky = new Dictionary<string, Intent>();

		internal static Intent Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (_registrations)
			{
				if (receiver != null)
				{
					_registrations.Add((context, receiver, filter));
				}
				return filter.Actions.Select(a => _sticky.TryGetValue(a, out var i) ? i : null).FirstOrDefault(i => i != null);
			}
		}

		internal static void Unregister(BroadcastReceiver receiver)
		{
			lock (_registrations)
			{
				if (_registrations.RemoveAll(r => r.Receiver == receiver) == 0)
				{
					throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
				}
			}
		}

		/// <summary>Receivers registered now.</summary>
		public static IList<BroadcastReceiver> Receivers
		{
			get { lock (_registrations) return _registrations.Select(r => r.Receiver).Distinct().ToList(); }
		}

		/// <summary>Queues the intent for each receiver whose filter has its action.</summary>
		public static void Send(Context sender, Intent intent)
		{
			List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> targets;
			lock (_registrations)
			{
				targets = _registrations.Where(r => r.Filter.HasAction(intent.Action)).ToList();
			}
			var handler = new Handler(Looper.MainLooper);
			foreach (var target in targets)
			{
				handler.Post(() =>
				{
					bool stillRegistered;
					lock (_registrations)
					{
						stillRegistered = _registrations.Contains(target);
					}
					if (stillRegistered)
					{
						target.Receiver.OnReceive(target.Context, intent);
					}
				});
			}
		}
	}

	public class ContentValues : Java.Lang.Object
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		public void Put(string key, string value) { _values[key] = value; }
		public void Put(string key, int value) { _values[key] = value; }
		public ICollection<string> KeySet() { return _values.Keys; }
	}

	public abstract class ContentProvider : Java.Lang.Object
	{
		public Context Context { get { return Application.Context; } }
		public abstract bool OnCreate();
		public abstract string GetType(Android.Net.Uri uri);
		public abstract Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
		public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
		public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);
		public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);
		public virtual ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode) { throw new Java.IO.FileNotFoundException("No files supported by provider at " + uri); }
	}

	/// <summary>Finds the app's content providers by authority ([ContentProvider] on the class).</summary>
	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver();
		private readonly Dictionary<string, ContentProvider> _providers = new Dictionary<string, ContentProvider>();

		private ContentProvider Provider(Android.Net.Uri uri)
		{
			lock (_providers)
			{
				if (!_providers.TryGetValue(uri.Authority, out var provider))
				{
					var type = Java.Lang.Class.LoadedTypes()
						.FirstOrDefault(t => t.GetCustomAttributes(typeof(ContentProviderAttribute), false).Cast<ContentProviderAttribute>().Any(c => c.Authorities.Contains(uri.Authority)));
					if (type == null) return null;
					provider = (ContentProvider)Activator.CreateInstance(type, true);
					provider.OnCreate();
					_providers[uri.Authority] = provider;
				}
				return provider;
			}
		}

		public string GetType(Android.Net.Uri uri) { return Provider(uri)?.GetType(uri); }

		public System.IO.Stream OpenOutputStream(Android.Net.Uri uri)
		{
			if (uri.Scheme == "file") return System.IO.File.Create(uri.Path);
			var provider = Provider(uri) ?? throw new Java.IO.FileNotFoundException("No content provider: " + uri);
			return provider.OpenFile(uri, "w").OpenStream();
		}
	}

	public interface IDialogInterface
	{
		void Cancel();
		void Dismiss();
	}

	public interface IDialogInterfaceOnCancelListener
	{
		void OnCancel(IDialogInterface dialog);
	}

	public interface IDialogInterfaceOnDismissListener
	{
		void OnDismiss(IDialogInterface dialog);
	}

	public interface IDialogInterfaceOnClickListener
	{
		void OnClick(IDialogInterface dialog, int which);
	}

	public interface IDialogInterfaceOnKeyListener
	{
		bool OnKey(IDialogInterface dialog, Keycode keyCode, KeyEvent e);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public class DialogMultiChoiceClickEventArgs : EventArgs
	{
		public DialogMultiChoiceClickEventArgs(int which, bool isChecked) { Which = which; IsChecked = isChecked; }
		public int Which { get; }
		public bool IsChecked { get; }
	}

	public class DialogKeyEventArgs : EventArgs
	{
		public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
		public bool Handled { get; set; }
		public Keycode KeyCode { get; }
		public KeyEvent Event { get; }
	}

	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ContentProviderAttribute : Attribute
	{
		public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
		public string[] Authorities { get; }
		public bool Exported { get; set; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public int Priority { get; set; }
	}
}

namespace Android.Content.PM
{
	public class ApplicationInfo : Java.Lang.Object
	{
		/// <summary>Native libraries sit beside the program here.</summary>
		public string NativeLibraryDir { get; set; } = AppContext.BaseDirectory;
		public string PackageName { get { return Application.PackageNameValue; } }
	}

	[Flags]
	public enum ConfigChanges
	{
		Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128,
		ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, LayoutDirection = 8192, FontScale = 1073741824,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6,
		SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10, Locked = 14,
	}

	[Flags]
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}
