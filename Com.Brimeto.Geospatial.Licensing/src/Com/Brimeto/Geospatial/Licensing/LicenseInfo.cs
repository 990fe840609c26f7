using System;
using Android.Runtime;

namespace Com.Brimeto.Geospatial.Licensing {
	/// <summary>
	/// Managed view of the Java LicenseInfo the service returns: the Status of the lookup and the license it found
	/// (null when the Status is a failure).
	/// </summary>
	[global::Android.Runtime.Register ("com/brimeto/geospatial/licensing/LicenseInfo", DoNotGenerateAcw = true)]
	public class LicenseInfo : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/LicenseInfo", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LicenseInfo); }
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object; transfer states whether this
		/// wrapper takes over the handle or copies it.
		/// </summary>
		protected LicenseInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_getStatus;
		public global::Com.Brimeto.Geospatial.Licensing.Status Status {
			[Register ("getStatus", "()Lcom/brimeto/geospatial/licensing/Status;", "GetGetStatusHandler")]
			get {
				// Looked up against this class once and cached; later calls reuse the ID without a
				// JNI lookup.
				if (id_getStatus == IntPtr.Zero)
					id_getStatus = JNIEnv.GetMethodID (class_ref, "getStatus", "()Lcom/brimeto/geospatial/licensing/Status;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (JNIEnv.CallObjectMethod  (Handle, id_getStatus), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getLicense;
		public string License {
			[Register ("getLicense", "()Ljava/lang/String;", "GetGetLicenseHandler")]
			get {
				if (id_getLicense == IntPtr.Zero)
					id_getLicense = JNIEnv.GetMethodID (class_ref, "getLicense", "()Ljava/lang/String;");
				// GetString turns the returned reference into a managed string and releases it; a
				// null Java string gives null, as when the Status is a failure.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLicense), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
