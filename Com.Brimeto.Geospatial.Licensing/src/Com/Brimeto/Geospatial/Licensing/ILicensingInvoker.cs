using System;
using Android.Runtime;

namespace Com.Brimeto.Geospatial.Licensing {
	/// <summary>
	/// Calls ILicensing on a Java object through JNI; the runtime wraps a Java ILicensing in it when no closer
	/// managed type is registered for the object's class. Method IDs come from the interface, so each call runs the
	/// object's own implementation.
	/// </summary>
	[global::Android.Runtime.Register ("com/brimeto/geospatial/licensing/ILicensing", DoNotGenerateAcw = true)]
	internal class ILicensingInvoker : global::Java.Lang.Object, ILicensing {

		/// <summary>
		/// Global class reference that FindClass fills on first use and hands back unchanged
		/// afterwards.
		/// </summary>
		static IntPtr java_class_ref;
		static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/ILicensing", ref java_class_ref);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ILicensingInvoker); }
		}

		public ILicensingInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		static IntPtr id_getDefaultLicense;
		public global::Com.Brimeto.Geospatial.Licensing.LicenseInfo DefaultLicense {
			get {
				// The method ID is looked up once and cached in a static for the process; a zero
				// handle means not yet looked up.
				if (id_getDefaultLicense == IntPtr.Zero)
					id_getDefaultLicense = JNIEnv.GetMethodID (class_ref, "getDefaultLicense", "()Lcom/brimeto/geospatial/licensing/LicenseInfo;");
				// TransferLocalRef hands the local reference returned by the call to the wrapper,
				// so it is not deleted here; a null Java result comes back as null.
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.LicenseInfo> (JNIEnv.CallObjectMethod  (Handle, id_getDefaultLicense), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getSerialNumber;
		public global::Com.Brimeto.Geospatial.Licensing.SerialInfo SerialNumber {
			get {
				if (id_getSerialNumber == IntPtr.Zero)
					id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Lcom/brimeto/geospatial/licensing/SerialInfo;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.SerialInfo> (JNIEnv.CallObjectMethod  (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getLicense_Ljava_lang_String_;
		public unsafe global::Com.Brimeto.Geospatial.Licensing.LicenseInfo GetLicense (string p0)
		{
			if (id_getLicense_Ljava_lang_String_ == IntPtr.Zero)
				id_getLicense_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getLicense", "(Ljava/lang/String;)Lcom/brimeto/geospatial/licensing/LicenseInfo;");
			// The Java string is a local reference made on each call; the finally deletes it even
			// when the call throws, so repeated calls do not fill the JNI local reference table.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// A one-slot argument array on the stack, which is why the method is unsafe; it
				// holds only the string reference made above.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.LicenseInfo> (JNIEnv.CallObjectMethod  (Handle, id_getLicense_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}
	}
}
