// Stand-in for the Android/Java binding API (Java.Lang, Java.Lang.Reflect, Java.IO, Java.Util): plain .NET
// versions of the Java types the app calls, so that it runs without a Java VM. The JNI members of
// Java.Lang.Object and Java.Lang.Enum live in src/Jni/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Java.Lang
{
	public interface ICharSequence : IEnumerable<char>
	{
		int Length();
		char CharAt(int index);
		string ToString();
	}

	public interface IRunnable : IDisposable
	{
		void Run();
	}

	/// <summary>The root of the Java types. Disposing only marks it disposed.</summary>
	public partial class Object : IDisposable
	{
		public Object() { }

		public bool IsDisposed { get; private set; }

		public Class Class { get { return Class.FromType(GetType()); } }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			IsDisposed = true;
		}

		public override string ToString()
		{
			return GetType().FullName + "@" + GetHashCode().ToString("x");
		}

		public static implicit operator Object(string value) { return value == null ? null : new String(value); }
		public static implicit operator Object(int value) { return new Integer(value); }
		public static implicit operator Object(long value) { return new Long(value); }
		public static implicit operator Object(bool value) { return new Boolean(value); }
		public static implicit operator Object(double value) { return new Double(value); }
		public static implicit operator Object(float value) { return new Float(value); }
		public static explicit operator string(Object value) { return value == null ? null : value.ToString(); }
		public static explicit operator int(Object value) { return (int)((IValue)value).Value; }
		public static explicit operator long(Object value) { return System.Convert.ToInt64(((IValue)value).Value); }
		public static explicit operator bool(Object value) { return (bool)((IValue)value).Value; }
		public static explicit operator double(Object value) { return System.Convert.ToDouble(((IValue)value).Value); }
	}

	internal interface IValue { object Value { get; } }

	/// <summary>A Java object that carries a .NET value (boxed numbers, strings, wrapped objects).</summary>
	public class BoxedValue<T> : Object, IValue
	{
		public BoxedValue(T value) { V = value; }
		public T V { get; }
		object IValue.Value { get { return V; } }
		public override string ToString() { return System.Convert.ToString(V, System.Globalization.CultureInfo.InvariantCulture); }
		public override bool Equals(object obj) { return obj is BoxedValue<T> o && EqualityComparer<T>.Default.Equals(o.V, V); }
		public override int GetHashCode() { return V == null ? 0 : V.GetHashCode(); }
	}

	public sealed class String : BoxedValue<string>, ICharSequence
	{
		public String(string value) : base(value ?? string.Empty) { }
		public int Length() { return V.Length; }
		public char CharAt(int index) { return V[index]; }
		public IEnumerator<char> GetEnumerator() { return V.GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return V.GetEnumerator(); }
		public override string ToString() { return V; }
	}

	public sealed class Integer : BoxedValue<int> { public Integer(int value) : base(value) { } public int IntValue() { return V; } }
	public sealed class Long : BoxedValue<long> { public Long(long value) : base(value) { } public long LongValue() { return V; } }
	public sealed class Boolean : BoxedValue<bool> { public Boolean(bool value) : base(value) { } public bool BooleanValue() { return V; } }
	public sealed class Double : BoxedValue<double> { public Double(double value) : base(value) { } public double DoubleValue() { return V; } }
	public sealed class Float : BoxedValue<float> { public Float(float value) : base(value) { } public float FloatValue() { return V; } }

	public partial class Enum : Object
	{
		public Enum() { }
		public virtual string Name() { return ToString(); }
		/// <summary>
		/// Always 0 in this stub, unlike Java, where Ordinal gives the constant's position in its
		/// declaration.
		/// </summary>
		public virtual int Ordinal() { return 0; }
	}

	/// <summary>Java class object of a .NET type; ForName finds a loaded type by full or simple name.</summary>
	public sealed class Class : Object
	{
		static readonly Dictionary<Type, Class> _classes = new Dictionary<Type, Class>();

		private Class(Type type) { Type = type; }

		public Type Type { get; }

		public string Name { get { return Type.FullName; } }

		public static Class FromType(Type type)
		{
			lock (_classes)
			{
				if (!_classes.TryGetValue(type, out var c))
				{
					_classes[type] = c = new Class(type);
				}
				return c;
			}
		}

		public static Class ForName(string className)
		{
			var type = FindType(className);
			if (type == null)
			{
				throw new ClassNotFoundException(className);
			}
			return FromType(type);
		}

		private static List<Type> _loadedTypes;
		private static int _loadedAssemblies;

		/// <summary>
		/// The types of the assemblies loaded beside this one (in its assembly load context, so that an
		/// app loaded afresh into a context of its own finds its own classes).
		/// </summary>
		internal static List<Type> LoadedTypes()
		{
			var context = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly);
			var assemblies = (context ?? System.Runtime.Loader.AssemblyLoadContext.Default).Assemblies.Where(a => !a.IsDynamic).ToList();
			lock (_classes)
			{
				if (_loadedTypes == null || assemblies.Count != _loadedAssemblies)
				{
					_loadedTypes = assemblies
						.SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
						.ToList();
					_loadedAssemblies = assemblies.Count;
				}
				return _loadedTypes;
			}
		}

		internal static Type FindType(string className)
		{
			var name = className.Replace('/', '.').Replace('$', '+');
			var types = LoadedTypes();
			return types.FirstOrDefault(t => t.FullName == name)
				?? types.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))
				?? types.FirstOrDefault(t => t.Name == name.Split('.').Last() && typeof(Object).IsAssignableFrom(t));
		}

		/// <summary>A public method by its Java name (createBond binds to CreateBond).</summary>
		public Java.Lang.Reflect.Method GetMethod(string name, params Class[] parameterTypes)
		{
			var netName = char.ToUpperInvariant(name[0]) + name.Substring(1);
			var count = parameterTypes == null ? 0 : parameterTypes.Length;
			// Matches by name and parameter count only, ignoring the parameter types, unlike Java,
			// which needs the exact types. Overloads with the same count give the first one found.
			var method = Type.GetMethods().FirstOrDefault(m => (m.Name == netName || m.Name == name) && m.GetParameters().Length == count);
			if (method == null)
			{
				throw new NoSuchMethodException(name);
			}
			return new Java.Lang.Reflect.Method(method);
		}

		public override string ToString() { return "class " + Name; }
	}

	public class Throwable : System.Exception
	{
		public Throwable() { }
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception cause) : base(message, cause) { }
		public Throwable Cause { get { return InnerException as Throwable; } }
	}

	public class Exception : Throwable
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
		public Exception(string message, System.Exception cause) : base(message, cause) { }
	}

	public class RuntimeException : Exception
	{
		public RuntimeException() { }
		public RuntimeException(string message) : base(message) { }
		public RuntimeException(string message, System.Exception cause) : base(message, cause) { }
	}

	public class IllegalArgumentException : RuntimeException
	{
		public IllegalArgumentException() { }
		public IllegalArgumentException(string message) : base(message) { }
	}

	public class IllegalStateException : RuntimeException
	{
		public IllegalStateException() { }
		public IllegalStateException(string message) : base(message) { }
	}

	public class IndexOutOfBoundsException : RuntimeException
	{
		public IndexOutOfBoundsException(string message) : base(message) { }
	}

	public class NullPointerException : RuntimeException
	{
		public NullPointerException(string message) : base(message) { }
	}

	public class SecurityException : RuntimeException
	{
		public SecurityException(string message) : base(message) { }
	}

	public class ClassNotFoundException : Exception
	{
		public ClassNotFoundException(string message) : base(message) { }
	}

	public class NoSuchMethodException : Exception
	{
		public NoSuchMethodException(string message) : base(message) { }
	}

	/// <summary>A Runnable that runs the given action.</summary>
	public class Runnable : Object, IRunnable
	{
		private readonly Action _action;

		public Runnable() { }

		public Runnable(Action handler) { _action = handler; }

		public virtual void Run()
		{
			if (_action != null)
			{
				_action();
			}
		}
	}

	public static class JavaSystem
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static long CurrentTimeMillis() { return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds; }

		/// <summary>
		/// Reads an environment variable in this stub, unlike Java, which reads its system
		/// properties, so keys such as "line.separator" give null here.
		/// </summary>
		public static string GetProperty(string key) { return System.Environment.GetEnvironmentVariable(key); }

		public static void Gc() { GC.Collect(); }
	}

	public sealed class Runtime : Object
	{
		static readonly Runtime _runtime = new Runtime();

		public static Runtime GetRuntime() { return _runtime; }

		public long MaxMemory() { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }

		public long FreeMemory() { return System.Math.Max(0, MaxMemory() - GC.GetTotalMemory(false)); }

		public void Gc() { GC.Collect(); }
	}

}

namespace Java.Lang.Reflect
{
	/// <summary>A .NET method reached through Java reflection.</summary>
	public sealed class Method : Java.Lang.Object
	{
		private readonly System.Reflection.MethodInfo _method;

		internal Method(System.Reflection.MethodInfo method) { _method = method; }

		public string Name { get { return _method.Name; } }

		public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
		{
			var result = _method.Invoke(receiver, args == null ? null : args.Select(a => a is IValue v ? v.Value : a).ToArray());
			switch (result)
			{
				case null: return null;
				case Java.Lang.Object o: return o;
				case bool b: return new Java.Lang.Boolean(b);
				case int i: return new Java.Lang.Integer(i);
				case long l: return new Java.Lang.Long(l);
				case string s: return new Java.Lang.String(s);
				default: return new Java.Lang.BoxedValue<object>(result);
			}
		}
	}
}

namespace Java.IO
{
	public class IOException : Java.Lang.Exception
	{
		public IOException() { }
		public IOException(string message) : base(message) { }
		public IOException(string message, System.Exception cause) : base(message, cause) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message) { }
	}

	/// <summary>A path on the local file system.</summary>
	public class File : Java.Lang.Object
	{
		public File(string pathname) { Path = pathname; }

		public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }

		public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }

		public string Path { get; }

		public string AbsolutePath { get { return System.IO.Path.GetFullPath(Path); } }

		public string Name { get { return System.IO.Path.GetFileName(Path); } }

		public string Parent { get { return System.IO.Path.GetDirectoryName(AbsolutePath); } }

		public bool Exists() { return System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path); }

		public bool IsDirectory { get { return System.IO.Directory.Exists(Path); } }

		public bool IsFile { get { return System.IO.File.Exists(Path); } }

		public long Length() { return IsFile ? new System.IO.FileInfo(Path).Length : 0; }

		/// <summary>
		/// Always true in this stub, and it throws when the directory cannot be made, unlike Java,
		/// which returns false when the directory already exists or cannot be created.
		/// </summary>
		public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }

		public bool Delete()
		{
			if (IsFile) { System.IO.File.Delete(Path); return true; }
			// Throws for a directory that is not empty, unlike Java, which returns false.
			if (IsDirectory) { System.IO.Directory.Delete(Path); return true; }
			return false;
		}

		public bool CreateNewFile()
		{
			if (Exists())
			{
				return false;
			}
			try
			{
				using (new System.IO.FileStream(Path, System.IO.FileMode.CreateNew)) { }
				return true;
			}
			catch (System.IO.IOException e)
			{
				throw new IOException(e.Message, e);
			}
		}

		public long FreeSpace { get { return Drive().AvailableFreeSpace; } }

		public long TotalSpace { get { return Drive().TotalSize; } }

		private System.IO.DriveInfo Drive()
		{
			var full = AbsolutePath;
			return System.IO.DriveInfo.GetDrives().Where(d => full.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
				.OrderByDescending(d => d.RootDirectory.FullName.Length).First();
		}

		public override string ToString() { return Path; }
	}
}

namespace Java.Util
{
	public sealed class UUID : Java.Lang.Object
	{
		private UUID(Guid guid) { Guid = guid; }

		public Guid Guid { get; }

		public static UUID FromString(string name) { return new UUID(Guid.Parse(name)); }

		public override string ToString() { return Guid.ToString(); }

		public override bool Equals(object obj) { return obj is UUID u && u.Guid == Guid; }

		public override int GetHashCode() { return Guid.GetHashCode(); }
	}

	public class Locale : Java.Lang.Object
	{
		public static Locale Default { get { return new Locale(); } }
		public override string ToString() { return System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
	}
}
