// Part of the JNI stand-in (no Java VM runs here): a "Java" class as Java-side stand-ins (e.g. stubs/Licensing) write
// and register it with JNIEnv.RegisterClass: its static fields and its methods, each under a JNI name and signature,
// with a body in C#. Java objects are JavaObject instances (or strings and arrays); JNIEnv hands them out as handles.
using System;
using System.Collections.Generic;

namespace Android.Runtime {
	public class JavaClass {
		readonly Dictionary<string, object> fields = new Dictionary<string, object> ();
		readonly Dictionary<string, Func<object, object[], object>> methods = new Dictionary<string, Func<object, object[], object>> ();
		readonly HashSet<string> statics = new HashSet<string> ();

		public JavaClass (string name, JavaClass superclass = null, params JavaClass[] interfaces)
		{
			Name = name;
			Superclass = superclass;
			Interfaces = interfaces;
		}

		/// <summary>The JNI class name, e.g. "java/lang/String".</summary>
		public string Name { get; }
		public JavaClass Superclass { get; }
		public JavaClass[] Interfaces { get; }

		public JavaClass StaticField (string name, string signature, object value)
		{
			fields [name + ":" + signature] = value;
			return this;
		}

		/// <summary>
		/// An instance method; body gets the receiver and the arguments (int, long or the object itself) and returns
		/// the result likewise. A null body declares an abstract method (as an interface's).
		/// </summary>
		public JavaClass Method (string name, string signature, Func<object, object[], object> body)
		{
			methods [name + signature] = body;
			return this;
		}

		public JavaClass StaticMethod (string name, string signature, Func<object[], object> body)
		{
			methods [name + signature] = (self, args) => body (args);
			statics.Add (name + signature);
			return this;
		}

		public bool IsAssignableTo (JavaClass other)
		{
			if (other == this)
				return true;
			if (Superclass != null && Superclass.IsAssignableTo (other))
				return true;
			foreach (var i in Interfaces)
				if (i.IsAssignableTo (other))
					return true;
			return false;
		}

		internal bool HasStaticField (string key)
		{
			return fields.ContainsKey (key);
		}

		internal object GetStaticField (string key)
		{
			return fields [key];
		}

		// Finds name+signature here, in the superclasses, then in the interfaces; abstract ones count as declared.
		internal bool Declares (string key, bool isStatic)
		{
			if (methods.ContainsKey (key))
				return statics.Contains (key) == isStatic;
			if (isStatic)
				return false;
			if (Superclass != null && Superclass.Declares (key, false))
				return true;
			foreach (var i in Interfaces)
				if (i.Declares (key, false))
					return true;
			return false;
		}

		// The body run for name+signature on an object of this class (virtual dispatch, superclasses first).
		internal Func<object, object[], object> Resolve (string key)
		{
			for (var k = this; k != null; k = k.Superclass) {
				Func<object, object[], object> body;
				if (k.methods.TryGetValue (key, out body) && body != null)
					return body;
			}
			return null;
		}
	}

	/// <summary>A Java-side object of a registered JavaClass.</summary>
	public class JavaObject {
		public JavaObject (JavaClass javaClass)
		{
			JavaClass = javaClass;
		}

		public JavaClass JavaClass { get; }
	}
}
