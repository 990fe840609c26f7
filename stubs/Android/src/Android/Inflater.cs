// Stand-in for the Android/Java binding API (Android.Views.LayoutInflater): builds views from the app's
// layout files res/layout/NAME.xml. Android widget tags become the stand-in's Android.Widget /
// Android.Views / Android.Webkit types, a dotted tag (or <view class=...>) is a class by its full name made
// with its (Context, IAttributeSet) constructor, <include> and <merge> are followed, <fragment> creates its
// fragment in the activity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
	public class LayoutInflater : Java.Lang.Object
	{
		private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		private static readonly string[] WidgetNamespaces = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

		public LayoutInflater(Context context) { Context = context; }

		public Context Context { get; }

		public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

		public static LayoutInflater FromContext(Context context) { return new LayoutInflater(context); }

		public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var file = ResourceTable.Current.GetFile(resource);
			if (file == null)
			{
				throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " has no layout file");
			}
			return Inflate(XDocument.Load(file).Root, root, attachToRoot);
		}

		private View Inflate(XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(element, root);
				return root;
			}
			var view = CreateView(element, root);
			if (root != null)
			{
				var lp = root.GenerateLayoutParams(new AttributeSet(element));
				if (attachToRoot) root.AddView(view, lp);
				else view.LayoutParameters = lp;
			}
			return attachToRoot && root != null ? root : view;
		}

		private void AddChildren(XElement parentElement, ViewGroup parent)
		{
			foreach (var child in parentElement.Elements())
			{
				var name = child.Name.LocalName;
				// Android gives the parent focus for <requestFocus> and sets a keyed tag on it for
				// <tag>; this stub skips both.
				if (name == "requestFocus" || name == "tag")
				{
					continue;
				}
				if (name == "include")
				{
					var layout = (string)child.Attribute("layout");
					var id = ResourceTable.Current.GetId(layout, "layout");
					var file = id == 0 ? null : ResourceTable.Current.GetFile(id);
					if (file == null) throw new InflateException("You must specify a valid layout reference. The layout ID " + layout + " is not valid.");
					var included = XDocument.Load(file).Root;
					if (included.Name.LocalName == "merge")
					{
						AddChildren(included, parent);
						continue;
					}
					var attrs = new AttributeSet(child);
					var view = CreateView(included, parent);
					var includeId = attrs.Get("id");
					if (includeId != null) view.Id = ResourceTable.Current.GetId(includeId, "id");
					var visibility = attrs.Get("visibility");
					if (visibility == "gone") view.Visibility = ViewStates.Gone;
					else if (visibility == "invisible") view.Visibility = ViewStates.Invisible;
					var lp = parent.GenerateLayoutParams(attrs.Get("layout_width") != null ? attrs : new AttributeSet(included));
					parent.AddView(view, lp);
					continue;
				}
				if (name == "fragment")
				{
					AddFragment(child, parent);
					continue;
				}
				var childView = CreateView(child, parent);
				parent.AddView(childView, parent.GenerateLayoutParams(new AttributeSet(child)));
			}
		}

		private void AddFragment(XElement element, ViewGroup parent)
		{
			var attrs = new AttributeSet(element);
			var className = attrs.Get("name") ?? (string)element.Attribute("class");
			var activity = ActivityOf(Context) ?? throw new InflateException("<fragment> needs an activity to inflate into");
			var id = ResourceTable.Current.GetId(attrs.Get("id"), "id");
			var tag = attrs.Get("tag");
			var existing = id != 0 ? activity.FragmentManager.FindFragmentById(id) : tag != null ? activity.FragmentManager.FindFragmentByTag(tag) : null;
			var fragment = existing ?? Fragment.Instantiate(activity, className);
			int before = parent.ChildCount;
			fragment.Id = id;
			activity.FragmentManager.Attach(fragment, id, tag, parent);
			if (fragment.View != null)
			{
				if (fragment.View.Parent == null) parent.AddView(fragment.View);
				if (fragment.View.Id == 0) fragment.View.Id = id;
				fragment.View.LayoutParameters = parent.GenerateLayoutParams(attrs);
			}
		}

		/// <summary>The activity a context is or wraps.</summary>
		private static Activity ActivityOf(Context context)
		{
			for (int i = 0; i < 10 && context != null; i++)
			{
				if (context is Activity activity) return activity;
				var next = (context as ContextWrapper)?.BaseContext;
				if (next == context) break;
				context = next;
			}
			return null;
		}

		/// <summary>Creates the view of an element and its children.</summary>
		private View CreateView(XElement element, ViewGroup parent)
		{
			var name = element.Name.LocalName;
			if (name == "view") name = (string)element.Attribute("class");
			var attrs = new AttributeSet(element);
			var type = FindViewType(name, element.HasElements);
			View view;
			try
			{
				var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
				if (ctor != null)
				{
					view = (View)ctor.Invoke(new object[] { Context, attrs });
				}
				else
				{
					// Android requires the (Context, AttributeSet) constructor; this stub falls
					// back to (Context) and sets only the id.
					var plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null)
						?? throw new InflateException("Binary XML file: Error inflating class " + name + ": no (Context, IAttributeSet) constructor");
					view = (View)plain.Invoke(new object[] { Context });
					var id = attrs.Get("id");
					if (id != null) view.Id = ResourceTable.Current.GetId(id, "id");
				}
			}
			catch (TargetInvocationException e)
			{
				throw new InflateException("Binary XML file: Error inflating class " + name, e.InnerException);
			}
			if (view is ViewGroup group)
			{
				AddChildren(element, group);
			}
			view.OnFinishInflate();
			return view;
		}

		/// <summary>The view class of a tag: a stand-in widget, a support-library widget, or any loaded class by full name.</summary>
		internal static Type FindViewType(string name, bool hasChildren)
		{
			lock (_types)
			{
				if (_types.TryGetValue(name, out var cached)) return cached;
				var views = Java.Lang.Class.LoadedTypes()
					.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
					.ToList();
				Type type;
				if (name.Contains('.'))
				{
					var netName = name.Replace('$', '+');
					// A differently cased or bare class name also matches here; Android loads only
					// the exact name.
					type = views.FirstOrDefault(t => t.FullName == netName)
						?? views.FirstOrDefault(t => string.Equals(t.FullName, netName, StringComparison.OrdinalIgnoreCase))
						?? views.FirstOrDefault(t => t.Name == netName.Split('.').Last() && t.Assembly == typeof(View).Assembly);
				}
				else
				{
					type = WidgetNamespaces.Select(ns => views.FirstOrDefault(t => t.FullName == ns + name)).FirstOrDefault(t => t != null);
				}
				if (type == null && (!name.Contains('.') || name.StartsWith("android.", StringComparison.Ordinal)))
				{
					// Android throws for a class it can't find; this stub makes it a FrameLayout
					// or View.
					type = hasChildren ? typeof(Android.Widget.FrameLayout) : typeof(View);
				}
				if (type == null)
				{
					throw new InflateException("Binary XML file: Error inflating class " + name + ": class not found");
				}
				_types[name] = type;
				return type;
			}
		}
	}
}
