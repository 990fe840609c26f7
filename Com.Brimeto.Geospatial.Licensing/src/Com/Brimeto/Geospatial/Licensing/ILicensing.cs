/*
 * Declares the managed view of a Java licensing interface, which is also an Android IInterface,
 * with a default license, serial-number info and a license looked up by a string argument. Each
 * Register attribute maps a member to its Java method name and JNI signature, and names the
 * invoker type whose handler dispatches the call.
 */
using System;

using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.OS;

namespace Com.Brimeto.Geospatial.Licensing {
	[Register ("com/brimeto/geospatial/licensing/ILicensing", "", "Com.Brimeto.Geospatial.Licensing.ILicensingInvoker")]
	public interface ILicensing : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, IDisposable
	{

		LicenseInfo DefaultLicense {
			[Register ("getDefaultLicense", "()Lcom/brimeto/geospatial/licensing/LicenseInfo;", "GetGetDefaultLicenseHandler:Com.Brimeto.Geospatial.Licensing.ILicensingInvoker, Geospatial.Licensing")]
			get;
		}

		SerialInfo SerialNumber {
			[Register ("getSerialNumber", "()Lcom/brimeto/geospatial/licensing/SerialInfo;", "GetGetSerialNumberHandler:Com.Brimeto.Geospatial.Licensing.ILicensingInvoker, Geospatial.Licensing")]
			get;
		}

		[Register ("getLicense", "(Ljava/lang/String;)Lcom/brimeto/geospatial/licensing/LicenseInfo;", "GetGetLicense_Ljava_lang_String_Handler:Com.Brimeto.Geospatial.Licensing.ILicensingInvoker, Geospatial.Licensing")]
		LicenseInfo GetLicense (string p0);

	}
}
