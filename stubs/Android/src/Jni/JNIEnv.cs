// Stand-in for Xamarin.Android's JNIEnv (Android.Runtime). No Java VM runs here, so this is a small in-process one:
// Java-side stand-ins register their classes (JavaClass, RegisterClass), and binding code reaches them the JNI way,
// by class, field and method ids and by handles to objects (local and global references alike are table entries).
using System;
using System.Collections.Generic;

namespace Android.Runtime {
	public static unsafe class JNIEnv {
		static readonly object sync = new object ();
		static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass> ();
		static readonly Dictionary<IntPtr, object> refs = new Dictionary<IntPtr, object> ();
		static readonly List<MemberId> ids = new List<MemberId> ();
		static long last_ref;

		static readonly JavaClass java_lang_Object = new JavaClass ("java/lang/Object");
		static readonly JavaClass java_lang_String = new JavaClass ("java/lang/String", java_lang_Object);
		static readonly JavaClass java_lang_Class = new JavaClass ("java/lang/Class", java_lang_Object);

		class MemberId {
			public JavaClass Class;
			public string Key;
			public bool IsStatic;
		}

		static JNIEnv ()
		{
			RegisterClass (java_lang_Object);
			RegisterClass (java_lang_String);
			RegisterClass (java_lang_Class);
		}

		/// <summary>Loads a Java class into the stand-in VM (a later class of the same name replaces it).</summary>
		public static void RegisterClass (JavaClass javaClass)
		{
			lock (sync)
				classes [javaClass.Name] = javaClass;
		}

		public static IntPtr FindClass (string classname)
		{
			JavaClass javaClass;
			lock (sync)
				if (!classes.TryGetValue (classname, out javaClass))
					throw new InvalidOperationException ("java.lang.NoClassDefFoundError: " + classname);
			return NewRef (javaClass);
		}

		/// <summary>The class as a global reference, looked up once and kept in cachedJniClassHandle.</summary>
		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle != IntPtr.Zero)
				return cachedJniClassHandle;
			var local = FindClass (classname);
			cachedJniClassHandle = NewGlobalRef (local);
			DeleteLocalRef (local);
			return cachedJniClassHandle;
		}

		public static IntPtr GetStaticFieldID (IntPtr jclass, string name, string sig)
		{
			var javaClass = (JavaClass) Deref (jclass);
			if (!javaClass.HasStaticField (name + ":" + sig))
				throw new InvalidOperationException ("java.lang.NoSuchFieldError: " + javaClass.Name + "." + name + " " + sig);
			return NewId (javaClass, name + ":" + sig, true);
		}

		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID)
		{
			var id = Id (jfieldID);
			return NewRef (id.Class.GetStaticField (id.Key));
		}

		public static IntPtr GetMethodID (IntPtr jclass, string name, string sig)
		{
			return MethodId ((JavaClass) Deref (jclass), name, sig, false);
		}

		public static IntPtr GetStaticMethodID (IntPtr jclass, string name, string sig)
		{
			return MethodId ((JavaClass) Deref (jclass), name, sig, true);
		}

		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod)
		{
			return CallIntMethod (jobject, jmethod, null);
		}

		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod, JValue* parms)
		{
			return (int) Call (Deref (jobject), jmethod, parms);
		}

		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod)
		{
			return CallObjectMethod (jobject, jmethod, null);
		}

		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, JValue* parms)
		{
			return NewRef (Call (Deref (jobject), jmethod, parms));
		}

		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod)
		{
			return CallStaticObjectMethod (jclass, jmethod, null);
		}

		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, JValue* parms)
		{
			return NewRef (Call (null, jmethod, parms));
		}

		public static IntPtr NewString (string text)
		{
			return NewRef (text);
		}

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return null;
			var text = (string) Deref (value);
			Release (value, transfer);
			return text;
		}

		/// <summary>
		/// A Java array as a managed one: strings stay strings, objects become their wrappers of elementType
		/// (Java.Lang.Object.GetObject), numbers are copied.
		/// </summary>
		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			var source = (Array) Deref (array_ptr);
			var result = Array.CreateInstance (element_type, source.Length);
			for (int i = 0; i < source.Length; i++) {
				var item = source.GetValue (i);
				if (typeof (Java.Lang.Object).IsAssignableFrom (element_type) || element_type.IsInterface)
					item = Java.Lang.Object.GetObject (item == null ? IntPtr.Zero : NewRef (item), JniHandleOwnership.TransferLocalRef, element_type);
				result.SetValue (item, i);
			}
			Release (array_ptr, transfer);
			return result;
		}

		public static IntPtr NewGlobalRef (IntPtr jobject)
		{
			return jobject == IntPtr.Zero ? IntPtr.Zero : NewRef (Deref (jobject));
		}

		public static void DeleteLocalRef (IntPtr jobject)
		{
			lock (sync)
				refs.Remove (jobject);
		}

		/// <summary>Hands a Java-side object to managed code as a new local reference (IntPtr.Zero for null).</summary>
		public static IntPtr NewLocalRef (object javaObject)
		{
			return NewRef (javaObject);
		}

		// The Java object a handle refers to.
		internal static object Deref (IntPtr handle)
		{
			object target;
			lock (sync)
				if (!refs.TryGetValue (handle, out target))
					throw new ArgumentException ("JNI ERROR: invalid reference 0x" + handle.ToString ("x"));
			return target;
		}

		internal static JavaClass ClassOf (object target)
		{
			var javaObject = target as JavaObject;
			if (javaObject != null)
				return javaObject.JavaClass;
			if (target is string)
				return java_lang_String;
			if (target is JavaClass)
				return java_lang_Class;
			return java_lang_Object;
		}

		internal static void Release (IntPtr handle, JniHandleOwnership transfer)
		{
			if ((transfer & (JniHandleOwnership.TransferLocalRef | JniHandleOwnership.TransferGlobalRef)) != 0)
				DeleteLocalRef (handle);
		}

		static IntPtr NewRef (object target)
		{
			if (target == null)
				return IntPtr.Zero;
			lock (sync) {
				var handle = new IntPtr (++last_ref);
				refs [handle] = target;
				return handle;
			}
		}

		static IntPtr MethodId (JavaClass javaClass, string name, string sig, bool isStatic)
		{
			if (!javaClass.Declares (name + sig, isStatic))
				throw new InvalidOperationException ("java.lang.NoSuchMethodError: " + javaClass.Name + "." + name + sig);
			return NewId (javaClass, name + sig, isStatic);
		}

		static IntPtr NewId (JavaClass javaClass, string key, bool isStatic)
		{
			lock (sync) {
				ids.Add (new MemberId { Class = javaClass, Key = key, IsStatic = isStatic });
				return new IntPtr (ids.Count);
			}
		}

		static MemberId Id (IntPtr id)
		{
			lock (sync)
				return ids [(int) id - 1];
		}

		// Runs the method: a static one on its class, an instance one on the receiver's own class (virtual dispatch),
		// with the arguments read from parms as the signature's parameter types say.
		static object Call (object receiver, IntPtr jmethod, JValue* parms)
		{
			var id = Id (jmethod);
			var body = id.IsStatic ? id.Class.Resolve (id.Key) : ClassOf (receiver).Resolve (id.Key);
			if (body == null)
				throw new InvalidOperationException ("java.lang.AbstractMethodError: " + ClassOf (receiver).Name + "." + id.Key);
			var types = ParameterTypes (id.Key);
			var args = new object [types.Count];
			for (int i = 0; i < args.Length; i++) {
				switch (types [i]) {
				case 'I': args [i] = parms [i].i; break;
				case 'Z': args [i] = parms [i].i != 0; break;
				case 'J': args [i] = parms [i].j; break;
				default: args [i] = parms [i].l == IntPtr.Zero ? null : Deref (parms [i].l); break;
				}
			}
			return body (receiver, args);
		}

		// The first letter of each parameter type in "name(...)R": I, Z, J, L (object) or [ (array).
		static List<char> ParameterTypes (string key)
		{
			var types = new List<char> ();
			int i = key.IndexOf ('(') + 1;
			while (key [i] != ')') {
				char kind = key [i];
				while (key [i] == '[')
					i++;
				if (key [i] == 'L')
					i = key.IndexOf (';', i);
				i++;
				types.Add (kind);
			}
			return types;
		}
	}
}
