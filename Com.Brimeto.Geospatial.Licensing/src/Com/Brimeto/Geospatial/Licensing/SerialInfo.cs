using System;
using Android.Runtime;

namespace Com.Brimeto.Geospatial.Licensing {
	/// <summary>
	/// Managed view of the Java SerialInfo the service returns: the Status of the lookup and the serial number it found
	/// (null when the Status is a failure).
	/// </summary>
	[global::Android.Runtime.Register ("com/brimeto/geospatial/licensing/SerialInfo", DoNotGenerateAcw = true)]
	public class SerialInfo : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/SerialInfo", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SerialInfo); }
		}

		/// <summary>
		/// Called by the runtime when a Java SerialInfo crosses into managed code; transfer decides
		/// who owns the handle.
		/// </summary>
		protected SerialInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static IntPtr id_getStatus;
		public global::Com.Brimeto.Geospatial.Licensing.Status Status {
			[Register ("getStatus", "()Lcom/brimeto/geospatial/licensing/Status;", "GetGetStatusHandler")]
			get {
				// The ID is cached in a static after the first lookup, so only the first call pays
				// for GetMethodID.
				if (id_getStatus == IntPtr.Zero)
					id_getStatus = JNIEnv.GetMethodID (class_ref, "getStatus", "()Lcom/brimeto/geospatial/licensing/Status;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (JNIEnv.CallObjectMethod  (Handle, id_getStatus), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr id_getSerialNumber;
		public string SerialNumber {
			[Register ("getSerialNumber", "()Ljava/lang/String;", "GetGetSerialNumberHandler")]
			get {
				if (id_getSerialNumber == IntPtr.Zero)
					id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Ljava/lang/String;");
				// The local reference from the call is released by GetString; a failed lookup
				// gives null here rather than an empty string.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
