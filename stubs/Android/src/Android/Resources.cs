// Stand-in for the Android/Java binding API (Android.Resource, Android.Content.Res, Android.Util): the app's
// resources read at run time from the res/ folder beside the program (res/R.txt written by aapt, and the
// lower-cased res tree: values/*.xml, layout/, menu/, drawable/...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android
{
	/// <summary>The framework's own resource ids the app names (android.R).</summary>
	public sealed partial class Resource
	{
		public sealed partial class Id
		{
			public const int Content = 0x01020002;
			public const int Home = 0x0102002c;
			public const int List = 0x0102000a;
			public const int Empty = 0x01020004;
			public const int Text1 = 0x01020014;
			public const int Text2 = 0x01020015;
			public const int Title = 0x01020016;
		}

		public sealed partial class Animation
		{
			public const int FadeIn = 0x010a0000;
			public const int FadeOut = 0x010a0001;
		}

		public sealed partial class Attribute
		{
			public const int StatePressed = 0x010100a7;
			public const int StateSelected = 0x010100a1;
			public const int StateFocused = 0x0101009c;
			public const int StateEnabled = 0x0101009e;
			public const int StateChecked = 0x010100a0;
		}

		public sealed partial class Color
		{
			public const int Transparent = 0x0106000d;
			public const int White = 0x0106000b;
			public const int Black = 0x0106000c;
		}

		public sealed partial class Layout
		{
			public const int SimpleListItem1 = 0x01090003;
		}

		public sealed partial class String
		{
			public const int Ok = 0x0104000a;
			public const int Cancel = 0x01040000;
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// The resource table: ids and names from res/R.txt, values from res/values/*.xml, files from the
	/// res tree. Names are matched as written first, then ignoring case (aapt lower-cases file names).
	/// </summary>
	internal sealed class ResourceTable
	{
		private static ResourceTable _current;
		private static string _loadedFrom;

		public readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
		public readonly Dictionary<string, int> IdsIgnoreCase = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<int, (string Type, string Name)> Names = new Dictionary<int, (string, string)>();
		public readonly Dictionary<string, int[]> Styleables = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, XElement> Values = new Dictionary<string, XElement>();
		public readonly Dictionary<string, XElement> ValuesIgnoreCase = new Dictionary<string, XElement>(StringComparer.OrdinalIgnoreCase);
		public readonly string Directory;

		private static readonly (string Type, string Name, int Id)[] Framework =
		{
			("id", "content", Android.Resource.Id.Content), ("id", "home", Android.Resource.Id.Home), ("id", "list", Android.Resource.Id.List),
			("id", "empty", Android.Resource.Id.Empty), ("id", "text1", Android.Resource.Id.Text1), ("id", "text2", Android.Resource.Id.Text2),
			("id", "title", Android.Resource.Id.Title),
			("anim", "fade_in", Android.Resource.Animation.FadeIn), ("anim", "fade_out", Android.Resource.Animation.FadeOut),
			("attr", "state_pressed", Android.Resource.Attribute.StatePressed), ("attr", "state_selected", Android.Resource.Attribute.StateSelected),
			("attr", "state_focused", Android.Resource.Attribute.StateFocused), ("attr", "state_enabled", Android.Resource.Attribute.StateEnabled),
			("attr", "state_checked", Android.Resource.Attribute.StateChecked),
			("color", "transparent", Android.Resource.Color.Transparent), ("color", "white", Android.Resource.Color.White),
			("color", "black", Android.Resource.Color.Black), ("layout", "simple_list_item_1", Android.Resource.Layout.SimpleListItem1),
			("string", "ok", Android.Resource.String.Ok), ("string", "cancel", Android.Resource.String.Cancel),
		};

		private ResourceTable(string directory)
		{
			Directory = directory;
			foreach (var f in Framework)
			{
				Add("android", f.Type, f.Name, f.Id);
			}
			var rtxt = System.IO.Path.Combine(directory, "R.txt");
			if (File.Exists(rtxt))
			{
				foreach (var line in File.ReadAllLines(rtxt))
				{
					var parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length < 4) continue;
					if (parts[0] == "int")
					{
						if (parts[1] == "styleable") continue;
						Add(null, parts[1], parts[2], ParseInt(parts[3]));
					}
					else if (parts[0] == "int[]" && parts[1] == "styleable")
					{
						Styleables[parts[2]] = parts[3].Trim('{', '}', ' ').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
							.Select(s => ParseInt(s.Trim())).ToArray();
					}
				}
			}
			var valuesDir = System.IO.Path.Combine(directory, "values");
			if (System.IO.Directory.Exists(valuesDir))
			{
				foreach (var file in System.IO.Directory.GetFiles(valuesDir, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
				{
					foreach (var e in XDocument.Load(file).Root.Elements())
					{
						var name = (string)e.Attribute("name");
						if (name == null) continue;
						var type = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
						type = type == "string-array" || type == "integer-array" ? "array" : type;
						if (type == "declare-styleable") continue;
						Values[type + "/" + name] = e;
						ValuesIgnoreCase[type + "/" + name] = e;
					}
				}
			}
		}

		private static int ParseInt(string s)
		{
			s = s.Trim();
			return s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
				? unchecked((int)uint.Parse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture))
				: int.Parse(s, CultureInfo.InvariantCulture);
		}

		private void Add(string package, string type, string name, int id)
		{
			var key = (package == null ? "" : package + ":") + type + "/" + name;
			Ids[key] = id;
			if (!IdsIgnoreCase.ContainsKey(key)) IdsIgnoreCase[key] = id;
			Names[id] = (package == null ? type : package + ":" + type, name);
		}

		public static ResourceTable Current
		{
			get
			{
				var dir = Resources.Directory;
				if (_current == null || _loadedFrom != dir)
				{
					_current = new ResourceTable(dir);
					_loadedFrom = dir;
				}
				return _current;
			}
		}

		/// <summary>The id of "type/name", "@type/name", "@+id/name", "@android:type/name" or "package:type/name"; 0 when unknown.</summary>
		public int GetId(string name, string defType)
		{
			if (string.IsNullOrEmpty(name)) return 0;
			name = name.TrimStart('@').Replace("+", "");
			string package = null;
			var colon = name.IndexOf(':');
			if (colon >= 0)
			{
				package = name.Substring(0, colon);
				name = name.Substring(colon + 1);
			}
			var slash = name.IndexOf('/');
			var type = slash >= 0 ? name.Substring(0, slash) : defType;
			name = slash >= 0 ? name.Substring(slash + 1) : name;
			if (type == null) return 0;
			if (type == "animation") type = "anim";
			var prefixes = package == "android" ? new[] { "android:" } : new[] { "", "android:" };
			foreach (var prefix in prefixes)
			{
				if (Ids.TryGetValue(prefix + type + "/" + name, out var id)) return id;
			}
			foreach (var prefix in prefixes)
			{
				if (IdsIgnoreCase.TryGetValue(prefix + type + "/" + name, out var id)) return id;
			}
			return 0;
		}

		public (string Type, string Name) GetName(int id)
		{
			if (!Names.TryGetValue(id, out var name))
			{
				throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
			}
			return name;
		}

		public XElement GetValue(int id, string type = null)
		{
			var (t, name) = GetName(id);
			return GetValue((type ?? t).Replace("android:", "") + "/" + name);
		}

		public XElement GetValue(string key)
		{
			return Values.TryGetValue(key, out var e) || ValuesIgnoreCase.TryGetValue(key, out e) ? e : null;
		}

		/// <summary>The file of a file resource (layout, menu, drawable...): res/TYPE*/name.* .</summary>
		public string GetFile(int id)
		{
			var (type, name) = GetName(id);
			if (!System.IO.Directory.Exists(Directory)) return null;
			foreach (var dir in System.IO.Directory.GetDirectories(Directory)
				.Where(d => System.IO.Path.GetFileName(d) == type || System.IO.Path.GetFileName(d).StartsWith(type + "-", StringComparison.Ordinal))
				.OrderBy(d => d.Length))
			{
				var file = System.IO.Directory.GetFiles(dir)
					.FirstOrDefault(f => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f).Replace(".9", ""), name, StringComparison.OrdinalIgnoreCase));
				if (file != null) return file;
			}
			return null;
		}

		/// <summary>Follows @type/name references in a value to its final text.</summary>
		public string Resolve(string value, string type)
		{
			for (int i = 0; i < 10 && value != null && value.StartsWith("@", StringComparison.Ordinal); i++)
			{
				var id = GetId(value, type);
				if (id == 0) return value;
				var (t, name) = GetName(id);
				if (t.StartsWith("android:", StringComparison.Ordinal))
				{
					if (t == "android:color") return name == "white" ? "#ffffffff" : name == "black" ? "#ff000000" : "#00000000";
					return value;
				}
				var e = GetValue(t + "/" + name);
				if (e == null) return value;
				value = e.Value.Trim();
			}
			return value;
		}
	}

	/// <summary>The app's resources: ids by name and back, strings, colours, dimensions and drawables.</summary>
	public class Resources : Java.Lang.Object
	{
		private static Resources _system;

		/// <summary>Where the res/ folder is read from; by default beside the program.</summary>
		public static string Directory { get; set; } = global::System.IO.Path.Combine(AppContext.BaseDirectory, "res");

		public Resources() { }

		/// <summary>
		/// Android's Resources.getSystem gives only the framework's resources; this one reads the
		/// app's res tree like any other instance.
		/// </summary>
		public static Resources System { get { return _system ?? (_system = new Resources()); } }

		internal ResourceTable Table { get { return ResourceTable.Current; } }

		public DisplayMetrics DisplayMetrics { get { return DisplayMetrics.Default; } }

		public Configuration Configuration { get; } = new Configuration();

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			// defPackage is ignored in this stub, unlike Android, which uses it as the package
			// when the name gives none.
			return Table.GetId(name, defType);
		}

		public string GetResourceEntryName(int resid) { return Table.GetName(resid).Name; }

		private XElement Value(int id, string type)
		{
			var e = Table.GetValue(id);
			if (e == null)
			{
				throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " has no " + type + " value");
			}
			return e;
		}

		public string GetString(int id)
		{
			// Fixed English text in this stub, where Android gives the text in the device's
			// language.
			if (id == Android.Resource.String.Ok) return "OK";
			if (id == Android.Resource.String.Cancel) return "Cancel";
			return UnescapeString(Table.Resolve(Value(id, "string").Value, "string"));
		}

		public string GetString(int id, params Java.Lang.Object[] formatArgs)
		{
			return Java.Util.Formatter.Format(GetString(id), formatArgs);
		}

		public string[] GetStringArray(int id)
		{
			return Value(id, "array").Elements("item").Select(i => UnescapeString(Table.Resolve(i.Value, "string"))).ToArray();
		}

		public int[] GetIntArray(int id)
		{
			return Value(id, "array").Elements("item").Select(i => int.Parse(Table.Resolve(i.Value, "integer"), CultureInfo.InvariantCulture)).ToArray();
		}

		/// <summary>
		/// A string value as aapt reads it: backslash escapes (\n, \t, \', \", \\, \uXXXX) are decoded,
		/// unescaped double quotes are dropped and keep the spaces between them, other runs of spaces
		/// become one.
		/// </summary>
		internal static string UnescapeString(string s)
		{
			var result = new System.Text.StringBuilder();
			bool quoted = false, space = false;
			s = s.Trim();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					if (n == 'u' && i + 4 < s.Length && int.TryParse(s.Substring(i + 1, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code))
					{
						result.Append((char)code);
						i += 4;
					}
					else
					{
						result.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
					}
					space = false;
				}
				else if (c == '"')
				{
					quoted = !quoted;
				}
				else if (!quoted && char.IsWhiteSpace(c))
				{
					if (!space) result.Append(' ');
					space = true;
				}
				else
				{
					result.Append(c);
					space = false;
				}
			}
			return result.ToString();
		}

		public Color GetColor(int id)
		{
			if (id == Android.Resource.Color.Transparent) return Color.Transparent;
			if (id == Android.Resource.Color.White) return Color.White;
			if (id == Android.Resource.Color.Black) return Color.Black;
			var e = Table.GetValue(id, "color");
			if (e == null)
			{
				// A colour state list (res/color/NAME.xml): its last item is the default state's colour.
				var file = Table.GetFile(id);
				var item = file == null ? null : XDocument.Load(file).Root.Elements("item").LastOrDefault();
				var itemColor = (string)item?.Attribute(XName.Get("color", AttributeSet.AndroidNs));
				if (itemColor == null)
				{
					throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " is not a colour");
				}
				return Color.ParseColor(Table.Resolve(itemColor, "color"));
			}
			var text = Table.Resolve(e.Value.Trim(), "color");
			if (text.Length == 0 && e.Element("item") != null)
			{
				text = Table.Resolve(e.Elements("item").Last().Attribute(XName.Get("color", AttributeSet.AndroidNs))?.Value, "color");
			}
			return Color.ParseColor(text);
		}

		/// <summary>
		/// The theme is ignored in this stub, unlike Android, which uses it to resolve theme
		/// attributes.
		/// </summary>
		public Color GetColor(int id, Theme theme) { return GetColor(id); }

		public float GetDimension(int id)
		{
			return ParseDimension(Table.Resolve(Value(id, "dimen").Value, "dimen"), DisplayMetrics);
		}

		/// <summary>
		/// Math.Round rounds halves to even and lets a small positive size become 0. Android rounds
		/// halves away from zero and gives at least one pixel for any non-zero size, so 0.3dp at
		/// density 1 gives 0 here and 1 in Android.
		/// </summary>
		public int GetDimensionPixelSize(int id) { return (int)global::System.Math.Round(GetDimension(id)); }

		public int GetInteger(int id) { return int.Parse(Table.Resolve(Value(id, "integer").Value, "integer"), CultureInfo.InvariantCulture); }

		public bool GetBoolean(int id) { return bool.Parse(Table.Resolve(Value(id, "bool").Value, "bool")); }

		/// <summary>"16dp", "12sp", "3px", "2.5", "match_parent" (-1), "wrap_content" (-2) in pixels.</summary>
		internal static float ParseDimension(string text, DisplayMetrics metrics)
		{
			text = (text ?? "").Trim();
			if (text == "match_parent" || text == "fill_parent") return -1;
			if (text == "wrap_content") return -2;
			var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			var unit = text.Substring(number.Length);
			if (!float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) return 0;
			switch (unit)
			{
				case "dp":
				case "dip": return value * metrics.Density;
				case "sp": return value * metrics.ScaledDensity;
				case "pt": return value * metrics.Xdpi / 72f;
				case "in": return value * metrics.Xdpi;
				case "mm": return value * metrics.Xdpi / 25.4f;
				default: return value;
			}
		}

		/// <summary>
		/// A drawable resource: a colour gives a ColorDrawable, an image file a BitmapDrawable, an
		/// animation-list an AnimationDrawable, a selector a StateListDrawable, anything else a plain Drawable.
		/// </summary>
		public Drawable GetDrawable(int id)
		{
			var (type, name) = Table.GetName(id);
			Drawable drawable;
			if (type == "color" || type == "android:color")
			{
				drawable = new ColorDrawable(GetColor(id));
			}
			else
			{
				var file = Table.GetFile(id);
				if (file == null)
				{
					var value = Table.GetValue(id);
					if (value == null)
					{
						throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + type + "/" + name + ") has no file");
					}
					drawable = new ColorDrawable(Color.ParseColor(Table.Resolve(value.Value.Trim(), "color")));
				}
				else if (file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
				{
					drawable = LoadXmlDrawable(XDocument.Load(file).Root);
				}
				else
				{
					var bitmap = BitmapFactory.DecodeFile(file);
					drawable = bitmap != null ? new BitmapDrawable(this, bitmap) : new Drawable();
				}
			}
			drawable.ResourceId = id;
			drawable.ResourceName = name;
			return drawable;
		}

		private Drawable LoadXmlDrawable(XElement root)
		{
			XName drawableAttr = XName.Get("drawable", AttributeSet.AndroidNs);
			switch (root.Name.LocalName)
			{
				case "animation-list":
					var animation = new AnimationDrawable();
					animation.OneShot = (string)root.Attribute(XName.Get("oneshot", AttributeSet.AndroidNs)) == "true";
					foreach (var item in root.Elements("item"))
					{
						var frameId = Table.GetId((string)item.Attribute(drawableAttr), "drawable");
						var duration = (int?)item.Attribute(XName.Get("duration", AttributeSet.AndroidNs)) ?? 100;
						animation.AddFrame(frameId == 0 ? new Drawable() : GetDrawable(frameId), duration);
					}
					return animation;
				case "selector":
					var states = new StateListDrawable();
					foreach (var item in root.Elements("item"))
					{
						var stateIds = item.Attributes().Where(a => a.Name.LocalName.StartsWith("state_", StringComparison.Ordinal))
							.Select(a => Table.GetId("android:attr/" + a.Name.LocalName, "attr") * (a.Value == "true" ? 1 : -1)).ToArray();
						var itemId = Table.GetId((string)item.Attribute(drawableAttr) ?? (string)item.Attribute(XName.Get("color", AttributeSet.AndroidNs)), "drawable");
						states.AddState(stateIds, itemId == 0 ? new Drawable() : GetDrawable(itemId));
					}
					return states;
				case "shape":
					var solid = root.Element("solid");
					var colour = solid == null ? null : (string)solid.Attribute(XName.Get("color", AttributeSet.AndroidNs));
					return colour == null ? new Drawable() : new ColorDrawable(Color.ParseColor(Table.Resolve(colour, "color")));
				case "color":
					return new ColorDrawable(Color.ParseColor(Table.Resolve((string)root.Attribute(XName.Get("color", AttributeSet.AndroidNs)), "color")));
				default:
					return new Drawable();
			}
		}

		/// <summary>
		/// The theme is ignored in this stub, unlike Android, which uses it to resolve theme
		/// attributes.
		/// </summary>
		public Drawable GetDrawable(int id, Theme theme) { return GetDrawable(id); }

		public global::System.IO.Stream OpenRawResource(int id)
		{
			var file = Table.GetFile(id);
			if (file == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
			return File.OpenRead(file);
		}

		public class Theme : Java.Lang.Object { }

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException() { }
			public NotFoundException(string name) : base(name) { }
		}
	}

	/// <summary>Attribute values of a view (or style) looked up by the ids of a styleable.</summary>
	public class TypedArray : Java.Lang.Object
	{
		private readonly string[] _values;
		private readonly Resources _resources;

		internal TypedArray(Resources resources, string[] values) { _resources = resources; _values = values; }

		public int Length() { return _values.Length; }

		public bool HasValue(int index) { return index < _values.Length && _values[index] != null; }

		private string Get(int index, string type)
		{
			return HasValue(index) ? _resources.Table.Resolve(_values[index], type) : null;
		}

		public Color GetColor(int index, int defValue)
		{
			var v = Get(index, "color");
			return v == null ? new Color(defValue) : Color.ParseColor(v);
		}

		public string GetString(int index) { return Get(index, "string"); }

		public bool GetBoolean(int index, bool defValue) { var v = Get(index, "bool"); return v == null ? defValue : bool.Parse(v); }

		public int GetInt(int index, int defValue) { var v = Get(index, "integer"); return v == null ? defValue : int.Parse(v, CultureInfo.InvariantCulture); }

		public int GetInteger(int index, int defValue) { return GetInt(index, defValue); }

		public float GetFloat(int index, float defValue) { var v = Get(index, "dimen"); return v == null ? defValue : float.Parse(v, CultureInfo.InvariantCulture); }

		public float GetDimension(int index, float defValue) { var v = Get(index, "dimen"); return v == null ? defValue : Resources.ParseDimension(v, _resources.DisplayMetrics); }

		/// <summary>
		/// The cast truncates toward zero, where Android rounds and keeps any non-zero size at one
		/// pixel or more.
		/// </summary>
		public int GetDimensionPixelSize(int index, int defValue) { var v = Get(index, "dimen"); return v == null ? defValue : (int)Resources.ParseDimension(v, _resources.DisplayMetrics); }

		public int GetResourceId(int index, int defValue) { return HasValue(index) ? _resources.Table.GetId(_values[index], null) : defValue; }

		/// <summary>
		/// Does nothing in this stub. In Android the array goes back to a shared pool and must not
		/// be used afterwards.
		/// </summary>
		public void Recycle() { }
	}

	public class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; } = Java.Util.Locale.Default;
	}

	public interface IXmlResourceParser { }

	public class ColorStateList : Java.Lang.Object
	{
		/// <summary>
		/// The states are ignored here and the last colour becomes the default. Android takes the
		/// colour of the item with an empty state set, and otherwise the first colour.
		/// </summary>
		public ColorStateList(int[][] states, int[] colors) { DefaultColor = colors.Length > 0 ? colors[colors.Length - 1] : 0; }
		public int DefaultColor { get; }
		public static ColorStateList ValueOf(Color color) { return new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() }); }
	}
}

namespace Android.Util
{
	/// <summary>The screen: 480 x 800 pixels at density 1 unless the host sets other values.</summary>
	public class DisplayMetrics : Java.Lang.Object
	{
		public static DisplayMetrics Default { get; } = new DisplayMetrics();

		public float Density { get; set; } = 1f;
		public float ScaledDensity { get; set; } = 1f;
		public int DensityDpi { get; set; } = 160;
		public int WidthPixels { get; set; } = 480;
		public int HeightPixels { get; set; } = 800;
		public float Xdpi { get; set; } = 160f;
	}

	public interface IAttributeSet
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeValue(int index);
		string GetAttributeValue(string namespaceUri, string name);
		int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
		bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
		int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
		string IdAttribute { get; }
	}

	/// <summary>The attributes of one element of a layout file.</summary>
	public class AttributeSet : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNs = "http://schemas.android.com/apk/res/android";

		private readonly List<XAttribute> _attributes;

		public AttributeSet(XElement element)
		{
			Element = element;
			_attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		public XElement Element { get; }

		public int AttributeCount { get { return _attributes.Count; } }

		public string GetAttributeName(int index) { return _attributes[index].Name.LocalName; }

		public string GetAttributeValue(int index) { return _attributes[index].Value; }

		public string GetAttributeValue(string namespaceUri, string name)
		{
			var a = _attributes.FirstOrDefault(x => x.Name.LocalName == name && (namespaceUri == null || x.Name.NamespaceName == namespaceUri));
			return a?.Value;
		}

		/// <summary>An attribute in the android namespace, or failing that in any namespace.</summary>
		public string Get(string name)
		{
			return GetAttributeValue(AndroidNs, name) ?? GetAttributeValue(null, name);
		}

		public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
		{
			var v = GetAttributeValue(namespaceUri, attribute);
			if (v == null) return defaultValue;
			var id = Android.Content.Res.ResourceTable.Current.GetId(v, null);
			return id == 0 ? defaultValue : id;
		}

		public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue)
		{
			var v = GetAttributeValue(namespaceUri, attribute);
			return v == null ? defaultValue : v == "true";
		}

		public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue)
		{
			var v = GetAttributeValue(namespaceUri, attribute);
			return v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
		}

		public string IdAttribute { get { return Get("id"); } }
	}

	public static class Log
	{
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }
		public static int Error(string tag, string msg, System.Exception tr) { return Write("E", tag, msg + "\n" + tr); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }

		/// <summary>Lines written so far ("E/tag: message"); also sent to standard error.</summary>
		public static List<string> Lines { get; } = new List<string>();

		private static int Write(string level, string tag, string msg)
		{
			var line = level + "/" + tag + ": " + msg;
			lock (Lines)
			{
				Lines.Add(line);
			}
			Console.Error.WriteLine(line);
			return line.Length;
		}
	}
}

namespace Java.Util
{
	public static class Formatter
	{
		/// <summary>Java's %s, %d, %1$s style formatting.</summary>
		public static string Format(string format, params Java.Lang.Object[] args)
		{
			int next = 0;
			// Flags, width and precision are matched but dropped, and %d, %f and %x all give the
			// argument's ToString() text. Java's Formatter pads, rounds and writes hexadecimal for
			// them.
			return System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[-#+ 0,(]*\d*(?:\.\d+)?([sdfx%n])", m =>
			{
				var conversion = m.Groups[2].Value;
				if (conversion == "%") return "%";
				if (conversion == "n") return "\n";
				int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
				return index < args.Length ? args[index]?.ToString() : m.Value;
			});
		}
	}
}
