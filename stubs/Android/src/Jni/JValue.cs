// Stand-in for Xamarin.Android's JValue (Android.Runtime): one argument of a JNI call, read by the stand-in JNIEnv
// as the called method's signature says (I: the int, L/[: the object handle).
using System;
using System.Runtime.InteropServices;

namespace Android.Runtime {
	[StructLayout (LayoutKind.Explicit)]
	public struct JValue {
		[FieldOffset (0)] internal int i;
		[FieldOffset (0)] internal long j;
		[FieldOffset (0)] internal IntPtr l;

		public JValue (int value)
		{
			this = new JValue ();
			i = value;
		}

		public JValue (long value)
		{
			this = new JValue ();
			j = value;
		}

		public JValue (IntPtr value)
		{
			this = new JValue ();
			l = value;
		}
	}
}
