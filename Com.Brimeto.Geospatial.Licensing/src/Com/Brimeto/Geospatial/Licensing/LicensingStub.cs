using System;
using Android.OS;
using Android.Runtime;

namespace Com.Brimeto.Geospatial.Licensing {
	/// <summary>
	/// Managed view of the Java ILicensing.Stub, the binder side of the licensing service. A client hands the IBinder
	/// it got on connecting to the service to AsInterface and calls ILicensing on what comes back.
	/// </summary>
	[global::Android.Runtime.Register ("com/brimeto/geospatial/licensing/ILicensing$Stub", DoNotGenerateAcw = true)]
	public abstract class LicensingStub : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/ILicensing$Stub", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LicensingStub); }
		}

		protected LicensingStub (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// For a service in another process the Java side returns an ILicensing.Stub.Proxy, which the type
		/// registrations map to Proxy below.
		/// </summary>
		static IntPtr id_asInterface_Landroid_os_IBinder_;
		[Register ("asInterface", "(Landroid/os/IBinder;)Lcom/brimeto/geospatial/licensing/ILicensing;", "")]
		public static unsafe global::Com.Brimeto.Geospatial.Licensing.ILicensing AsInterface (global::Android.OS.IBinder p0)
		{
			if (id_asInterface_Landroid_os_IBinder_ == IntPtr.Zero)
				id_asInterface_Landroid_os_IBinder_ = JNIEnv.GetStaticMethodID (class_ref, "asInterface", "(Landroid/os/IBinder;)Lcom/brimeto/geospatial/licensing/ILicensing;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Android.Runtime.IJavaObject) p0).Handle);
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Geospatial.Licensing.ILicensing> (JNIEnv.CallStaticObjectMethod  (class_ref, id_asInterface_Landroid_os_IBinder_, __args), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Managed view of the Java ILicensing.Stub.Proxy, which carries each ILicensing call to the remote service;
		/// the calls themselves go through the interface as in ILicensingInvoker.
		/// </summary>
		[global::Android.Runtime.Register ("com/brimeto/geospatial/licensing/ILicensing$Stub$Proxy", DoNotGenerateAcw = true)]
		internal class Proxy : global::Com.Brimeto.Geospatial.Licensing.ILicensingInvoker {

			static IntPtr java_class_handle;
			static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/brimeto/geospatial/licensing/ILicensing$Stub$Proxy", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (Proxy); }
			}

			public Proxy (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}
		}
	}
}
