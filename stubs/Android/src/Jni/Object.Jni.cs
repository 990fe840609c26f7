// Part of the Java.Lang.Object and Java.Lang.Enum stand-ins (the rest is in the Android stand-in): what the JNI
// stand-in (this folder) adds. A wrapper made by binding code stands for a Java object of the stand-in VM: Handle
// (IJavaObject) is its global reference; GetObject gives the one live wrapper of a Java object, or makes one of the
// type the Java class is registered to (TypeManager), else of the asked type (for an interface, the invoker its
// Register names).
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang {
	public partial class Object : IJavaObject {
		static readonly ConditionalWeakTable<object, WeakReference<Object>> peers = new ConditionalWeakTable<object, WeakReference<Object>> ();
		static IntPtr java_lang_Object_class;
		IntPtr jni_handle;

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			if (handle == IntPtr.Zero)
				return;
			jni_handle = JNIEnv.NewGlobalRef (handle);
			JNIEnv.Release (handle, transfer);
			lock (peers)
				peers.AddOrUpdate (JNIEnv.Deref (jni_handle), new WeakReference<Object> (this));
		}

		public IntPtr Handle {
			get { return jni_handle; }
		}

		protected virtual IntPtr ThresholdClass {
			get { return JNIEnv.FindClass ("java/lang/Object", ref java_lang_Object_class); }
		}

		protected virtual Type ThresholdType {
			get { return typeof (Object); }
		}

		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class
		{
			return (T) GetObject (handle, transfer, typeof (T));
		}

		internal static object GetObject (IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var target = JNIEnv.Deref (handle);
			WeakReference<Object> weak;
			Object peer;
			lock (peers)
				if (peers.TryGetValue (target, out weak) && weak.TryGetTarget (out peer) && type.IsInstanceOfType (peer)) {
					JNIEnv.Release (handle, transfer);
					return peer;
				}
			var wrapper = WrapperType (JNIEnv.ClassOf (target), type);
			var ctor = wrapper.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new [] { typeof (IntPtr), typeof (JniHandleOwnership) }, null);
			if (ctor == null)
				throw new NotSupportedException ("Unable to activate instance of type " + wrapper.FullName + " from native handle");
			return ctor.Invoke (new object [] { handle, transfer });
		}

		static Type WrapperType (JavaClass javaClass, Type type)
		{
			for (var k = javaClass; k != null; k = k.Superclass) {
				var mapped = TypeManager.GetJavaToManagedType (k.Name);
				if (mapped != null && !mapped.IsAbstract && type.IsAssignableFrom (mapped))
					return mapped;
			}
			var invoker = type.IsInterface ? type.GetCustomAttribute<RegisterAttribute> ()?.Connector : null;
			return string.IsNullOrEmpty (invoker) ? type : type.Assembly.GetType (invoker, true);
		}
	}

	public partial class Enum {
		protected Enum (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}
	}
}
