// Stand-in for the Android/Java binding API (Android.OS, Android.Runtime): the UI-thread message loop
// (Looper, Handler, AsyncTask), Bundle, Build and the few other OS types the app calls. A host runner or
// a test pumps the loop with Looper.MainLooper.RunPending / RunFor / Advance.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Android.OS
{
	/// <summary>
	/// The UI thread's message queue. Messages run on whichever thread pumps it; that thread becomes
	/// the UI thread. Delayed messages fall due on a clock that Advance can move on without waiting.
	/// </summary>
	public sealed class Looper : Java.Lang.Object
	{
		private static Looper _main;
		private static readonly object _mainLock = new object();

		private readonly object _lock = new object();
		private readonly List<Message> _queue = new List<Message>();
		private readonly Stopwatch _clock = Stopwatch.StartNew();
		private long _skippedMillis;
		private long _sequence;

		private sealed class Message
		{
			public long Due;
			public long Sequence;
			public Handler Handler;
			public Action Action;
			public object Token;
		}

		private Looper(Thread thread) { Thread = thread; }

		public static Looper MainLooper
		{
			get
			{
				lock (_mainLock)
				{
					return _main ?? (_main = new Looper(Thread.CurrentThread));
				}
			}
		}

		/// <summary>Makes the calling thread the UI thread.</summary>
		public static void PrepareMainLooper()
		{
			MainLooper.Thread = Thread.CurrentThread;
		}

		public static void Prepare()
		{
			// Here this only moves the main looper to the calling thread; Android gives the thread
			// a looper of its own.
			PrepareMainLooper();
		}

		public Thread Thread { get; private set; }

		public bool IsCurrentThread { get { return Thread == Thread.CurrentThread; } }

		/// <summary>Milliseconds since start, counting the time skipped by Advance.</summary>
		public long UptimeMillis { get { return _clock.ElapsedMilliseconds + Interlocked.Read(ref _skippedMillis); } }

		internal void Enqueue(Handler handler, Action action, long delayMillis, object token)
		{
			lock (_lock)
			{
				_queue.Add(new Message { Due = UptimeMillis + System.Math.Max(0, delayMillis), Sequence = _sequence++, Handler = handler, Action = action, Token = token });
				Monitor.PulseAll(_lock);
			}
		}

		internal void Remove(Handler handler, object token)
		{
			lock (_lock)
			{
				_queue.RemoveAll(m => m.Handler == handler && (token == null || Equals(m.Token, token)));
			}
		}

		private Message NextDue()
		{
			lock (_lock)
			{
				var now = UptimeMillis;
				var next = _queue.Where(m => m.Due <= now).OrderBy(m => m.Due).ThenBy(m => m.Sequence).FirstOrDefault();
				if (next != null)
				{
					_queue.Remove(next);
				}
				return next;
			}
		}

		/// <summary>
		/// Runs every message that is due now (including those they post with no delay); returns how
		/// many ran. It stops after 100000 messages, so that work re-posting itself forever can't hang the host.
		/// </summary>
		public int RunPending()
		{
			Thread = Thread.CurrentThread;
			int count = 0;
			Message message;
			while (count < 100000 && (message = NextDue()) != null)
			{
				try
				{
					message.Action();
				}
				catch (System.Exception e) when (Android.Runtime.AndroidEnvironment.Raise(e))
				{
				}
				count++;
			}
			return count;
		}

		/// <summary>Pumps the queue for the given real time, waiting for messages as they fall due.</summary>
		public void RunFor(TimeSpan time)
		{
			var end = UptimeMillis + (long)time.TotalMilliseconds;
			while (true)
			{
				RunPending();
				long now = UptimeMillis;
				if (now >= end)
				{
					return;
				}
				lock (_lock)
				{
					long wait = end - now;
					if (_queue.Count > 0)
					{
						wait = System.Math.Min(wait, System.Math.Max(0, _queue.Min(m => m.Due) - now));
					}
					if (wait > 0)
					{
						Monitor.Wait(_lock, (int)System.Math.Min(wait, int.MaxValue));
					}
				}
			}
		}

		/// <summary>Moves the clock on by the given time without waiting, running what falls due on the way.</summary>
		public int Advance(TimeSpan time)
		{
			int count = RunPending();
			var end = UptimeMillis + (long)time.TotalMilliseconds;
			while (true)
			{
				long next;
				lock (_lock)
				{
					next = _queue.Count == 0 ? long.MaxValue : _queue.Min(m => m.Due);
				}
				long now = UptimeMillis;
				if (next > end)
				{
					if (end > now) Interlocked.Add(ref _skippedMillis, end - now);
					return count + RunPending();
				}
				if (next > now)
				{
					Interlocked.Add(ref _skippedMillis, next - now);
				}
				count += RunPending();
			}
		}

		/// <summary>
		/// Only empties the queue; later posts still queue and return true, unlike Android, where a
		/// quit looper refuses them.
		/// </summary>
		public void Quit() { lock (_lock) { _queue.Clear(); } }
	}

	public static class SystemClock
	{
		public static long UptimeMillis() { return Looper.MainLooper.UptimeMillis; }
	}

	/// <summary>Posts actions to the UI-thread queue (Looper.MainLooper).</summary>
	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// Uses the main looper here; Android uses the calling thread's looper and throws if it has
		/// none.
		/// </summary>
		public Handler() : this(Looper.MainLooper) { }

		/// <summary>
		/// A null looper falls back to the main one here, where Android throws.
		/// </summary>
		public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }

		public Looper Looper { get; }

		public bool Post(Action action) { Looper.Enqueue(this, action, 0, action); return true; }

		public bool Post(Java.Lang.IRunnable runnable) { Looper.Enqueue(this, runnable.Run, 0, runnable); return true; }

		public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(this, action, delayMillis, action); return true; }

		public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { Looper.Enqueue(this, runnable.Run, delayMillis, runnable); return true; }

		public void RemoveCallbacks(Action action) { Looper.Remove(this, action); }

		public void RemoveCallbacks(Java.Lang.IRunnable runnable) { Looper.Remove(this, runnable); }
	}

	public class Message : Java.Lang.Object
	{
		public int What { get; set; }
		public int Arg1 { get; set; }
		public int Arg2 { get; set; }
		public Java.Lang.Object Obj { get; set; }
	}

	/// <summary>Runs DoInBackground on a worker thread and OnPostExecute on the UI thread.</summary>
	public abstract class AsyncTask : Java.Lang.Object
	{
		private volatile bool _cancelled;

		public AsyncTask.Status GetStatus() { return CurrentStatus; }

		public AsyncTask.Status CurrentStatus { get; private set; } = AsyncTask.Status.Pending;

		/// <summary>
		/// mayInterruptIfRunning is ignored, and a repeat call still returns true; Android returns
		/// false once the task is cancelled.
		/// </summary>
		public bool Cancel(bool mayInterruptIfRunning)
		{
			if (CurrentStatus == AsyncTask.Status.Finished)
			{
				return false;
			}
			_cancelled = true;
			return true;
		}

		public AsyncTask Execute(params Java.Lang.Object[] @params)
		{
			if (CurrentStatus != AsyncTask.Status.Pending)
			{
				throw new Java.Lang.IllegalStateException("Cannot execute task: the task is already running or has finished.");
			}
			CurrentStatus = AsyncTask.Status.Running;
			var handler = new Handler(Looper.MainLooper);
			OnPreExecute();
			// Each task gets its own pool thread, so tasks overlap; Android's Execute runs tasks
			// one after another.
			ThreadPool.QueueUserWorkItem(_ =>
			{
				Java.Lang.Object result = null;
				System.Exception error = null;
				try
				{
					result = DoInBackground(@params);
				}
				catch (System.Exception e)
				{
					error = e;
				}
				handler.Post(() =>
				{
					CurrentStatus = AsyncTask.Status.Finished;
					if (error != null)
					{
						throw new Java.Lang.RuntimeException("An error occurred while executing DoInBackground()", error);
					}
					if (_cancelled)
					{
						OnCancelled(result);
					}
					else
					{
						OnPostExecute(result);
					}
				});
			});
			return this;
		}

		protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

		protected virtual void OnPreExecute() { }

		protected virtual void OnPostExecute(Java.Lang.Object result) { }

		protected virtual void OnCancelled(Java.Lang.Object result) { }

		public enum Status { Pending, Running, Finished }
	}

	/// <summary>A string-keyed map of values.</summary>
	public sealed class Bundle : Java.Lang.Object
	{
		private readonly Dictionary<string, object> _map = new Dictionary<string, object>();

		public Bundle() { }

		public Bundle(Bundle other) { foreach (var kv in other._map) _map[kv.Key] = kv.Value; }

		public int Size() { return _map.Count; }

		public bool IsEmpty { get { return _map.Count == 0; } }

		public bool ContainsKey(string key) { return _map.ContainsKey(key); }

		public ICollection<string> KeySet() { return _map.Keys.ToList(); }

		public void Remove(string key) { _map.Remove(key); }

		public void Clear() { _map.Clear(); }

		public Java.Lang.Object Get(string key)
		{
			if (!_map.TryGetValue(key, out var value) || value == null) return null;
			return value as Java.Lang.Object ?? new Java.Lang.BoxedValue<object>(value);
		}

		internal object GetRaw(string key) { return _map.TryGetValue(key, out var value) ? value : null; }

		internal void PutRaw(string key, object value) { _map[key] = value; }

		private T Read<T>(string key, T defaultValue) { return _map.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

		public void PutString(string key, string value) { _map[key] = value; }
		public string GetString(string key) { return Read<string>(key, null); }
		public string GetString(string key, string defaultValue) { return Read(key, defaultValue); }
		public void PutInt(string key, int value) { _map[key] = value; }
		public int GetInt(string key) { return Read(key, 0); }
		public int GetInt(string key, int defaultValue) { return Read(key, defaultValue); }
		public long GetLong(string key) { return Read(key, 0L); }
		public long GetLong(string key, long defaultValue) { return Read(key, defaultValue); }
		public void PutBoolean(string key, bool value) { _map[key] = value; }
		public bool GetBoolean(string key) { return Read(key, false); }
		public bool GetBoolean(string key, bool defaultValue) { return Read(key, defaultValue); }
		public double GetDouble(string key) { return Read(key, 0.0); }
		public double GetDouble(string key, double defaultValue) { return Read(key, defaultValue); }
		public float GetFloat(string key) { return Read(key, 0f); }
		public string[] GetStringArray(string key) { return Read<string[]>(key, null); }
		public int[] GetIntArray(string key) { return Read<int[]>(key, null); }

		public override string ToString() { return "Bundle[" + string.Join(", ", _map.Select(kv => kv.Key + "=" + kv.Value)) + "]"; }
	}

	public interface IParcelable { }

	public interface IBinder { }

	public class Binder : Java.Lang.Object, IBinder { }

	public interface IInterface
	{
	}

	public enum BuildVersionCodes
	{
		Base = 1, IceCreamSandwich = 14, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18, Kitkat = 19, Lollipop = 21,
		LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29,
	}

	/// <summary>What the device says about itself; the values describe this machine.</summary>
	public static class Build
	{
		public static string Brand { get; set; } = "generic";
		public static string Manufacturer { get; set; } = "generic";
		public static string Model { get; set; } = "Android stand-in on " + System.Environment.OSVersion.Platform;
		public static string Device { get; set; } = "standin";
		public static string Product { get; set; } = "standin";
		public static string Serial { get; set; } = System.Environment.MachineName;

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
			public static string Release { get; set; } = "9";
			public static string Incremental { get; set; } = "1";
			public static string Sdk { get { return ((int)SdkInt).ToString(); } }
		}
	}

	public static class Debug
	{
		public static long NativeHeapSize { get { return GC.GetGCMemoryInfo().HeapSizeBytes; } }
	}

	/// <summary>Storage locations, under a folder of this machine (ANDROID_EXTERNAL_STORAGE or the temp folder).</summary>
	public static class Environment
	{
		public static Java.IO.File ExternalStorageDirectory
		{
			get
			{
				var dir = System.Environment.GetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE")
					?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-sdcard");
				System.IO.Directory.CreateDirectory(dir);
				return new Java.IO.File(dir);
			}
		}
	}

	[Flags]
	public enum ParcelFileMode
	{
		ReadOnly = 0x10000000, WriteOnly = 0x20000000, ReadWrite = 0x30000000, Create = 0x08000000, Truncate = 0x04000000, Append = 0x02000000,
	}

	/// <summary>An open file handed out by a content provider.</summary>
	public class ParcelFileDescriptor : Java.Lang.Object
	{
		private ParcelFileDescriptor(Java.IO.File file, ParcelFileMode mode) { File = file; Mode = mode; }

		public Java.IO.File File { get; }

		public ParcelFileMode Mode { get; }

		public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
		{
			if (!file.Exists() && (mode & ParcelFileMode.Create) == 0)
			{
				throw new Java.IO.FileNotFoundException(file.Path);
			}
			return new ParcelFileDescriptor(file, mode);
		}

		public System.IO.Stream OpenStream()
		{
			var access = (Mode & ParcelFileMode.ReadWrite) switch
			{
				ParcelFileMode.ReadOnly => System.IO.FileAccess.Read,
				ParcelFileMode.WriteOnly => System.IO.FileAccess.Write,
				_ => System.IO.FileAccess.ReadWrite,
			};
			// Truncate and Append are ignored here, which Android honours.
			return new System.IO.FileStream(File.Path, System.IO.FileMode.OpenOrCreate, access);
		}

		public void Close() { }
	}
}

namespace Android.Runtime
{
	/// <summary>Raised for exceptions that reach the UI loop unhandled; one its handlers leave unhandled goes on and ends the app.</summary>
	public static class AndroidEnvironment
	{
		public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

		internal static bool Raise(System.Exception exception)
		{
			var args = new RaiseThrowableEventArgs(exception);
			UnhandledExceptionRaiser?.Invoke(null, args);
			return args.Handled;
		}
	}

	public class RaiseThrowableEventArgs : EventArgs
	{
		public RaiseThrowableEventArgs(System.Exception exception) { Exception = exception; }
		public System.Exception Exception { get; }
		public bool Handled { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool Conditional;
	}
}
