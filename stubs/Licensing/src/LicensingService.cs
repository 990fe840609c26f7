// Stand-in for the Java licensing service (com/brimeto/geospatial/licensing), outside code that can't be had here.
// It loads the library's Java classes into the JNI stand-in (JNIEnv) so that 006's binding reaches them as on a device:
// the enum Status, LicenseInfo, SerialInfo, ILicensing, ILicensing.Stub and ILicensing.Stub.Proxy; and it plays the
// service in its own process, whose binder a client gets on connecting. The service has no licence file and ALWAYS
// refuses: every licence and serial lookup carries E_LICENSEFILE_NOTFOUND, and nothing (key, setting, date) gives S_OK.
using System;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace StandIns.Licensing {
	public static class LicensingService {
		const string Package = "com/brimeto/geospatial/licensing/";
		const string StatusSig = "L" + Package + "Status;";
		static readonly object sync = new object ();
		static StatusValue[] statuses;
		static JavaClass license_class, serial_class, proxy_class, service_class;

		/// <summary>Loads the library's Java classes into the JNI stand-in (once), as an app that ships it has them.</summary>
		public static void LoadClasses ()
		{
			lock (sync) {
				if (statuses != null)
					return;
				// The COM-named codes are the HRESULTs those names stand for; the licence-file ones are this stand-in's.
				var status = new JavaClass (Package + "Status");
				statuses = new [] {
					new StatusValue (status, "S_OK", 0),
					new StatusValue (status, "E_FAIL", unchecked ((int) 0x80004005)),
					new StatusValue (status, "E_INVALIDARG", unchecked ((int) 0x80070057)),
					new StatusValue (status, "E_LICENSEFILE_NOTFOUND", unchecked ((int) 0x80040201)),
					new StatusValue (status, "E_LICENSEFILE_INVALID", unchecked ((int) 0x80040202)),
					new StatusValue (status, "E_LICENSEFILE_INVALIDSIGNATURE", unchecked ((int) 0x80040203)),
					new StatusValue (status, "E_LICENSEFILE_INVALIDSERIALNUMBER", unchecked ((int) 0x80040204)),
				};
				foreach (var s in statuses)
					status.StaticField (s.Name, StatusSig, s);
				status.Method ("getStatusCode", "()I", (self, args) => ((StatusValue) self).Code)
					.Method ("name", "()Ljava/lang/String;", (self, args) => ((StatusValue) self).Name)
					.StaticMethod ("toStatus", "(I)" + StatusSig, args => statuses.FirstOrDefault (s => s.Code == (int) args [0]))
					.StaticMethod ("valueOf", "(Ljava/lang/String;)" + StatusSig, args => ValueOf ((string) args [0]))
					.StaticMethod ("values", "()[" + StatusSig, args => statuses.Cast<object> ().ToArray ());

				license_class = new JavaClass (Package + "LicenseInfo")
					.Method ("getStatus", "()" + StatusSig, (self, args) => ((Info) self).Status)
					.Method ("getLicense", "()Ljava/lang/String;", (self, args) => ((Info) self).Value);
				serial_class = new JavaClass (Package + "SerialInfo")
					.Method ("getStatus", "()" + StatusSig, (self, args) => ((Info) self).Status)
					.Method ("getSerialNumber", "()Ljava/lang/String;", (self, args) => ((Info) self).Value);

				var licensing = new JavaClass (Package + "ILicensing")
					.Method ("getDefaultLicense", "()L" + Package + "LicenseInfo;", null)
					.Method ("getSerialNumber", "()L" + Package + "SerialInfo;", null)
					.Method ("getLicense", "(Ljava/lang/String;)L" + Package + "LicenseInfo;", null);
				// The service lives in another process, so asInterface always wraps its binder in a Proxy.
				var stub = new JavaClass (Package + "ILicensing$Stub", null, licensing)
					.StaticMethod ("asInterface", "(Landroid/os/IBinder;)L" + Package + "ILicensing;",
						args => args [0] == null ? null : new Remote (proxy_class, (Service) args [0]));
				proxy_class = Implement (new JavaClass (Package + "ILicensing$Stub$Proxy", null, licensing), self => ((Remote) self).Service);
				service_class = Implement (new JavaClass ("standin/licensing/RefusingService", stub), self => (Service) self);

				foreach (var c in new [] { status, license_class, serial_class, licensing, stub, proxy_class, service_class })
					JNIEnv.RegisterClass (c);
			}
		}

		/// <summary>The service's binder, as a client gets it on connecting (for LicensingStub.AsInterface).</summary>
		public static IBinder Bind ()
		{
			LoadClasses ();
			return new ServiceBinder (JNIEnv.NewLocalRef (new Service (service_class)), JniHandleOwnership.TransferLocalRef);
		}

		static StatusValue ValueOf (string name)
		{
			var value = statuses.FirstOrDefault (s => s.Name == name);
			if (value == null)
				throw new Java.Lang.IllegalArgumentException ("No enum constant " + Package.Replace ('/', '.') + "Status." + name);
			return value;
		}

		static JavaClass Implement (JavaClass javaClass, Func<object, Service> service)
		{
			return javaClass.Method ("getDefaultLicense", "()L" + Package + "LicenseInfo;", (self, args) => service (self).GetLicense ())
				.Method ("getSerialNumber", "()L" + Package + "SerialInfo;", (self, args) => service (self).GetSerialNumber ())
				.Method ("getLicense", "(Ljava/lang/String;)L" + Package + "LicenseInfo;", (self, args) => service (self).GetLicense ());
		}

		class StatusValue : JavaObject {
			public StatusValue (JavaClass javaClass, string name, int code) : base (javaClass)
			{
				Name = name;
				Code = code;
			}

			public string Name { get; }
			public int Code { get; }
		}

		class Info : JavaObject {
			public Info (JavaClass javaClass, StatusValue status, string value) : base (javaClass)
			{
				Status = status;
				Value = value;
			}

			public StatusValue Status { get; }
			public string Value { get; }
		}

		// The service side: it has no licence file to read, so whichever licence (default or by name) or the serial
		// number is asked for, the answer is E_LICENSEFILE_NOTFOUND and carries no licence or serial.
		class Service : JavaObject {
			public Service (JavaClass javaClass) : base (javaClass)
			{
			}

			public Info GetLicense ()
			{
				return new Info (license_class, ValueOf ("E_LICENSEFILE_NOTFOUND"), null);
			}

			public Info GetSerialNumber ()
			{
				return new Info (serial_class, ValueOf ("E_LICENSEFILE_NOTFOUND"), null);
			}
		}

		// A client's ILicensing.Stub.Proxy: each call goes to the service behind the binder.
		class Remote : JavaObject {
			public Remote (JavaClass javaClass, Service service) : base (javaClass)
			{
				Service = service;
			}

			public Service Service { get; }
		}

		class ServiceBinder : Java.Lang.Object, IBinder {
			public ServiceBinder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
			{
			}
		}
	}
}
