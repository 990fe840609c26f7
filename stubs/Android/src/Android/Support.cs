// Stand-in for the Android/Java binding API (Android.Support.V4 / V7 / V13 support libraries and
// Android.Webkit): AppCompatActivity, drawer layout and its toggle, ViewPager with fragment pages, and a
// WebView that records the URLs and scripts it is given (the host can play the page's navigations back).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Android.App.Activity
	{
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		private ActionBar _actionBar;

		public ActionBar SupportActionBar { get { return _actionBar ?? (_actionBar = new ActionBar { Title = Title }); } }

		/// <summary>Shows the title in the support action bar.</summary>
		protected override void OnTitleChanged(string title)
		{
			base.OnTitleChanged(title);
			SupportActionBar.Title = title;
		}
	}

	public class ActionBar : Android.App.ActionBar
	{
	}

	/// <summary>The drawer's Home-button toggle: selecting Home opens or closes the drawer.</summary>
	public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
	{
		private readonly Android.Support.V4.Widget.DrawerLayout _drawer;

		public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			_drawer = drawerLayout;
		}

		public bool DrawerIndicatorEnabled { get; set; } = true;

		public void SyncState() { }

		public void OnConfigurationChanged(Configuration newConfig) { }

		public bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item != null && item.ItemId == Android.Resource.Id.Home && DrawerIndicatorEnabled)
			{
				if (_drawer.IsDrawerOpen((int)GravityFlags.Start)) _drawer.CloseDrawer((int)GravityFlags.Start);
				else _drawer.OpenDrawer((int)GravityFlags.Start);
				return true;
			}
			return false;
		}

		public virtual void OnDrawerOpened(View drawerView) { }
		public virtual void OnDrawerClosed(View drawerView) { }
		public virtual void OnDrawerSlide(View drawerView, float slideOffset) { }
		public virtual void OnDrawerStateChanged(int newState) { }
	}
}

namespace Android.Support.V4.View
{
	public static class GravityCompat
	{
		public const int Start = 8388611;
		public const int End = 8388613;
	}

	public abstract class PagerAdapter : Java.Lang.Object
	{
		internal event EventHandler Changed;
		public abstract int Count { get; }
		public virtual void NotifyDataSetChanged() { Changed?.Invoke(this, EventArgs.Empty); }
		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) { throw new NotSupportedException("InstantiateItem"); }
	}

	/// <summary>Pages from an adapter; only the current page's view is shown.</summary>
	public class ViewPager : Android.Views.ViewGroup
	{
		private PagerAdapter _adapter;
		private int _current;
		private readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
		private readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();

		public ViewPager(Context context) : base(context) { }

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal override bool IsStacked { get { return true; } }

		public PagerAdapter Adapter
		{
			get { return _adapter; }
			set
			{
				if (_adapter != null) _adapter.Changed -= OnAdapterChanged;
				_adapter = value;
				_items.Clear();
				RemoveAllViews();
				_current = 0;
				if (_adapter != null)
				{
					_adapter.Changed += OnAdapterChanged;
					ShowPage(0);
				}
			}
		}

		private void OnAdapterChanged(object sender, EventArgs e)
		{
			if (_adapter.Count > 0) ShowPage(System.Math.Min(_current, _adapter.Count - 1));
		}

		public int CurrentItem
		{
			get { return _current; }
			set { SetCurrentItem(value, false); }
		}

		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (_adapter == null || _adapter.Count == 0) return;
			item = System.Math.Max(0, System.Math.Min(item, _adapter.Count - 1));
			bool changed = item != _current;
			ShowPage(item);
			if (changed)
			{
				foreach (var l in _listeners.ToList()) l.OnPageScrolled(item, 0f, 0);
				foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
				foreach (var l in _listeners.ToList()) l.OnPageScrollStateChanged(0);
			}
		}

		private void ShowPage(int position)
		{
			_current = position;
			if (!_items.ContainsKey(position))
			{
				_items[position] = _adapter.InstantiateItem(this, position);
			}
			for (int i = 0; i < ChildCount; i++)
			{
				var child = GetChildAt(i);
				child.Visibility = child.GetTag(PageKey) is Java.Lang.Integer p && p.IntValue() == position ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		internal const int PageKey = 0x7effff02;

		public override void AddView(Android.Views.View child, int index, LayoutParams @params)
		{
			if (child.GetTag(PageKey) == null) child.SetTag(PageKey, new Java.Lang.Integer(_current));
			base.AddView(child, index, @params);
		}

		public void SetOnPageChangeListener(IOnPageChangeListener listener) { _listeners.Clear(); if (listener != null) _listeners.Add(listener); }

		public interface IOnPageChangeListener
		{
			void OnPageScrollStateChanged(int state);
			void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected(int position);
		}
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>A layout with a content view and drawers; Open/CloseDrawer show and hide the drawer views (the children after the first).</summary>
	public class DrawerLayout : Android.Views.ViewGroup
	{
		private IDrawerListener _listener;
		private bool _open;

		public DrawerLayout(Context context) : base(context) { }

		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal override bool IsStacked { get { return true; } }

		private IEnumerable<Android.Views.View> Drawers { get { return Enumerable.Range(1, System.Math.Max(0, ChildCount - 1)).Select(GetChildAt); } }

		protected override void OnViewAdded(Android.Views.View child)
		{
			if (IndexOfChild(child) > 0 && !_open) child.Visibility = ViewStates.Gone;
		}

		public void SetDrawerListener(IDrawerListener listener) { _listener = listener; }

		public void SetDrawerShadow(int resId, int gravity) { }

		public bool IsDrawerOpen(int gravity) { return _open; }

		public bool IsDrawerOpen(Android.Views.View drawer) { return _open; }

		public void OpenDrawer(int gravity)
		{
			if (_open) return;
			_open = true;
			foreach (var d in Drawers) d.Visibility = ViewStates.Visible;
			var drawer = Drawers.FirstOrDefault();
			_listener?.OnDrawerOpened(drawer);
		}

		public void OpenDrawer(Android.Views.View drawer) { OpenDrawer(0); }

		public void CloseDrawer(int gravity)
		{
			if (!_open) return;
			_open = false;
			foreach (var d in Drawers) d.Visibility = ViewStates.Gone;
			_listener?.OnDrawerClosed(Drawers.FirstOrDefault());
		}

		public void CloseDrawer(Android.Views.View drawer) { CloseDrawer(0); }

		public interface IDrawerListener
		{
			void OnDrawerClosed(Android.Views.View drawerView);
			void OnDrawerOpened(Android.Views.View drawerView);
			void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);
			void OnDrawerStateChanged(int newState);
		}
	}
}

namespace Android.Support.V13.App
{
	/// <summary>Pages that are fragments: each page's fragment is added to the pager's activity, tagged by the pager id and position.</summary>
	public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		private readonly FragmentManager _manager;

		protected FragmentPagerAdapter(FragmentManager fm) { _manager = fm; }

		public abstract Fragment GetItem(int position);

		public virtual long GetItemId(int position) { return position; }

		public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			var tag = "android:switcher:" + container.Id + ":" + GetItemId(position);
			var fragment = _manager.FindFragmentByTag(tag);
			if (fragment == null)
			{
				fragment = GetItem(position);
				_manager.BeginTransaction().Add(container.Id, fragment, tag).Commit();
				_manager.ExecutePendingTransactions();
			}
			// A pager given its adapter before it is in the activity's views (in a fragment's OnCreateView) isn't found
			// by its id: the page goes into the pager itself.
			if (fragment.View != null && fragment.View.Parent == null) container.AddView(fragment.View);
			return fragment;
		}
	}
}

namespace Android.SupportV13.App
{
	/// <summary>Placeholder of the namespace the app imports under this spelling; it holds nothing the app uses.</summary>
	public static class NamespaceMarker
	{
	}
}

namespace Android.Webkit
{
	public enum ClientError { Unknown = -1, HostLookup = -2, Unsupported = -3, Authentication = -4, ProxyAuthentication = -5, Connect = -6, Io = -7, Timeout = -8, FileNotFound = -14 }

	public class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
		public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool GeolocationEnabled { get; private set; }
		public bool AppCacheEnabled { get; private set; }
		public void SetGeolocationEnabled(bool flag) { GeolocationEnabled = flag; }
		public void SetAppCacheEnabled(bool flag) { AppCacheEnabled = flag; }
	}

	public static class GeolocationPermissions
	{
		public interface ICallback
		{
			void Invoke(string origin, bool allow, bool retain);
		}
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) { return false; }
		public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
		public virtual void OnProgressChanged(WebView view, int newProgress) { }
	}

	public interface IValueCallback
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	/// <summary>
	/// A web view without a browser engine: it records the pages loaded (LoadedUrls) and the scripts run
	/// ("javascript:" URLs and EvaluateJavascript, in Scripts); file:///android_asset/ is the assets/ folder
	/// beside the program (a page missing there fails to load). The host plays the page's side with
	/// NavigateFrom (a link or callback URL the page opens), which goes through the client as on a phone.
	/// </summary>
	public class WebView : Android.Widget.AbsoluteLayout
	{
		private WebViewClient _client = new WebViewClient();
		private WebChromeClient _chrome = new WebChromeClient();

		public WebView(Context context) : base(context) { }

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new WebSettings();

		public string Url { get; private set; }

		public List<string> LoadedUrls { get; } = new List<string>();

		public List<string> Scripts { get; } = new List<string>();

		public WebViewClient WebViewClient { get { return _client; } }

		public WebChromeClient WebChromeClient { get { return _chrome; } }

		public void SetWebViewClient(WebViewClient client) { _client = client ?? new WebViewClient(); }

		public void SetWebChromeClient(WebChromeClient client) { _chrome = client ?? new WebChromeClient(); }

		public void LoadUrl(string url)
		{
			if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
			{
				Scripts.Add(url.Substring("javascript:".Length));
				return;
			}
			Url = url;
			LoadedUrls.Add(url);
			new Handler(Looper.MainLooper).Post(() =>
			{
				// The app's assets are the assets/ folder beside the program, as the app's build copies them.
				const string assets = "file:///android_asset/";
				if (url.StartsWith(assets) && !System.IO.File.Exists(System.IO.Path.Combine(AppContext.BaseDirectory, "assets", url.Substring(assets.Length))))
				{
					_client.OnReceivedError(this, ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND", url);
					return;
				}
				_client.OnPageStarted(this, url, null);
				_chrome.OnProgressChanged(this, 100);
				_client.OnPageFinished(this, url);
			});
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			Scripts.Add(script);
			if (resultCallback != null) new Handler(Looper.MainLooper).Post(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
		}

		/// <summary>The page opens a URL: the client may take it over, otherwise the view loads it.</summary>
		public bool NavigateFrom(string url)
		{
			if (_client.ShouldOverrideUrlLoading(this, url)) return true;
			LoadUrl(url);
			return false;
		}

		private sealed class PromptCallback : Java.Lang.Object, GeolocationPermissions.ICallback
		{
			public bool Allowed;
			public void Invoke(string origin, bool allow, bool retain) { Allowed = allow; }
		}

		public bool CanGoBack() { return LoadedUrls.Count > 1; }

		public void GoBack()
		{
			if (!CanGoBack()) return;
			LoadedUrls.RemoveAt(LoadedUrls.Count - 1);
			Url = LoadedUrls.Last();
		}

		public void Reload() { if (Url != null) LoadUrl(Url); }
	}
}

namespace Android.Widget
{
	public class AbsoluteLayout : Android.Views.ViewGroup
	{
		public AbsoluteLayout(Context context) : base(context) { }
		public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		internal override bool IsStacked { get { return true; } }
	}
}
