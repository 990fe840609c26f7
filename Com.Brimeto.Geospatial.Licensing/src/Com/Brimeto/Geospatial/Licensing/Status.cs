/*
 * Wraps a Java enum of licensing result codes and exposes each constant as a static property. On
 * first access, a property looks up the JNI static field ID and caches it, then reads the field
 * into a managed Status wrapper. All members share class_ref, which resolves the Java class
 * through java_class_handle. StatusCode reads an instance's integer code. ToStatus maps an integer
 * to a constant, ValueOf maps a name to one, and Values returns every constant. Each of these
 * caches its JNI method ID in a static field on its first call.
 */
using System;
using Android.Runtime;

namespace Com.Brimeto.Geospatial.Licensing
{
	[global::Android.Runtime.RegisterAttribute("com/brimeto/geospatial/licensing/Status", DoNotGenerateAcw = true)]
	public sealed class Status : global::Java.Lang.Enum
	{

		/// <summary>
		/// Cached JNI field ID for E_FAIL; it stays zero until EFail is first read and is then
		/// reused by every later read.
		/// </summary>
		static IntPtr E_FAIL_jfieldId;

		[Register ("E_FAIL")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status EFail {
			get {
				// GetStaticFieldID runs only while the cache is still zero, so only the first
				// access pays for the lookup.
				if (E_FAIL_jfieldId == IntPtr.Zero)
					E_FAIL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_FAIL", "Lcom/brimeto/geospatial/licensing/Status;");
			// Only the field ID is cached, not the field's value, so each access reads the
			// constant from Java again.
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_FAIL_jfieldId);
			// TransferLocalRef hands the local reference from GetStaticObjectField to the wrapper,
			// which is why no DeleteLocalRef follows here.
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same cache-then-read pattern as EFail; each constant has its own field-ID slot, so one
		/// lookup never overwrites another.
		/// </summary>
		static IntPtr E_INVALIDARG_jfieldId;

		[Register ("E_INVALIDARG")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status EInvalidarg {
			get {
				if (E_INVALIDARG_jfieldId == IntPtr.Zero)
					E_INVALIDARG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_INVALIDARG", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_INVALIDARG_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSEFILE_INVALID_jfieldId;

		[Register ("E_LICENSEFILE_INVALID")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status ELicensefileInvalid {
			get {
				if (E_LICENSEFILE_INVALID_jfieldId == IntPtr.Zero)
					E_LICENSEFILE_INVALID_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSEFILE_INVALID", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_LICENSEFILE_INVALID_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSEFILE_INVALIDSERIALNUMBER_jfieldId;

		[Register ("E_LICENSEFILE_INVALIDSERIALNUMBER")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status ELicensefileInvalidserialnumber {
			get {
				if (E_LICENSEFILE_INVALIDSERIALNUMBER_jfieldId == IntPtr.Zero)
					E_LICENSEFILE_INVALIDSERIALNUMBER_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSEFILE_INVALIDSERIALNUMBER", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_LICENSEFILE_INVALIDSERIALNUMBER_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSEFILE_INVALIDSIGNATURE_jfieldId;

		[Register ("E_LICENSEFILE_INVALIDSIGNATURE")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status ELicensefileInvalidsignature {
			get {
				if (E_LICENSEFILE_INVALIDSIGNATURE_jfieldId == IntPtr.Zero)
					E_LICENSEFILE_INVALIDSIGNATURE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSEFILE_INVALIDSIGNATURE", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_LICENSEFILE_INVALIDSIGNATURE_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSEFILE_NOTFOUND_jfieldId;

		[Register ("E_LICENSEFILE_NOTFOUND")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status ELicensefileNotfound {
			get {
				if (E_LICENSEFILE_NOTFOUND_jfieldId == IntPtr.Zero)
					E_LICENSEFILE_NOTFOUND_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSEFILE_NOTFOUND", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, E_LICENSEFILE_NOTFOUND_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// S_OK keeps its own cached field ID, like each of the E_ constants above.
		/// </summary>
		static IntPtr S_OK_jfieldId;

		[Register ("S_OK")]
		public static global::Com.Brimeto.Geospatial.Licensing.Status SOk {
			get {
				if (S_OK_jfieldId == IntPtr.Zero)
					S_OK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "S_OK", "Lcom/brimeto/geospatial/licensing/Status;");
			IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, S_OK_jfieldId);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static IntPtr java_class_handle;
		/// <summary>
		/// java_class_handle is passed by ref so FindClass can store the class reference it
		/// resolves and hand it back on later calls instead of searching again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/Status", ref java_class_handle);
			}
		}

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class and managed type this wrapper stands
		/// for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (Status); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer states how ownership of that reference passes
		/// to the new object.
		/// </summary>
		internal Status (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID for getStatusCode, filled on the first StatusCode read and then reused.
		/// </summary>
		static IntPtr id_getStatusCode;
		public int StatusCode {
			[Register ("getStatusCode", "()I", "GetGetStatusCodeHandler")]
			get {
				if (id_getStatusCode == IntPtr.Zero)
					id_getStatusCode = JNIEnv.GetMethodID (class_ref, "getStatusCode", "()I");
				// Calls the Java instance method on this object's Handle; the integer is not
				// stored, so each read makes a new call into Java.
				return JNIEnv.CallIntMethod  (Handle, id_getStatusCode);
			}
		}

		/// <summary>
		/// Static method ID for toStatus, looked up once and then reused.
		/// </summary>
		static IntPtr id_toStatus_I;
		[Register ("toStatus", "(I)Lcom/brimeto/geospatial/licensing/Status;", "")]
		public static unsafe global::Com.Brimeto.Geospatial.Licensing.Status ToStatus (int p0)
		{
			if (id_toStatus_I == IntPtr.Zero)
				id_toStatus_I = JNIEnv.GetStaticMethodID (class_ref, "toStatus", "(I)Lcom/brimeto/geospatial/licensing/Status;");
			// One stack-allocated JValue carries the int argument; it lives only for the duration
			// of this call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			// The returned local reference is handed to the wrapper, so nothing is deleted here,
			// unlike the argument string in ValueOf.
			global::Com.Brimeto.Geospatial.Licensing.Status __ret = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (JNIEnv.CallStaticObjectMethod  (class_ref, id_toStatus_I, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/brimeto/geospatial/licensing/Status;", "")]
		public static unsafe global::Com.Brimeto.Geospatial.Licensing.Status ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/brimeto/geospatial/licensing/Status;");
			// NewString makes a Java string local reference for p0; the finally block below
			// deletes it, so repeated calls do not pile up local references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				global::Com.Brimeto.Geospatial.Licensing.Status __ret = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.Status> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
				// Runs after the result has been wrapped or after an exception, so the argument's
				// local reference is always released.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_values;
		[Register ("values", "()[Lcom/brimeto/geospatial/licensing/Status;", "")]
		public static unsafe global::Com.Brimeto.Geospatial.Licensing.Status[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/brimeto/geospatial/licensing/Status;");
			// GetArray turns the returned Java array into a managed array of Status and takes over
			// its local reference; the cast is needed because GetArray returns a plain Array.
			return (global::Com.Brimeto.Geospatial.Licensing.Status[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Brimeto.Geospatial.Licensing.Status));
		}

	}
}
