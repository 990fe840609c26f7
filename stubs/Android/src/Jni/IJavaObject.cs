// Stand-in for Xamarin.Android's IJavaObject (Android.Runtime): a managed object that stands for a Java one of the
// JNI stand-in (JNIEnv); Handle is the reference to it. Java.Lang.Object implements it (Object.Jni.cs).
using System;

namespace Android.Runtime {
	public interface IJavaObject : IDisposable {
		IntPtr Handle { get; }
	}
}
