// Stand-in for Xamarin.Android's JniHandleOwnership (Android.Runtime): who releases a JNI reference handed to a
// wrapper, as JNIEnv (this folder) and Java.Lang.Object's handle constructor apply it.
namespace Android.Runtime {
	public enum JniHandleOwnership {
		DoNotTransfer     = 0,
		TransferLocalRef  = 1,
		DoNotRegister     = 16,
		TransferGlobalRef = 2,
	}
}
