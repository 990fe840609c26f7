/*
 * Registers a resolver for the com/brimeto/geospatial/licensing Java package, so the runtime can
 * map Java class names from that package to managed types. The mapping table is built on the first
 * lookup. Each entry pairs a Java class name with a managed type name, which Type.GetType then
 * resolves.
 */
using System;
using System.Linq;
using Java.Lang;
using Java.Interop;

namespace Java.Interop {
    internal class __TypeRegistrations {
	static string[] package_com_brimeto_geospatial_licensing_mappings;
	static Type lookup_com_brimeto_geospatial_licensing_package (string klass)
	{
		if (package_com_brimeto_geospatial_licensing_mappings == null) {
			package_com_brimeto_geospatial_licensing_mappings = new string[] {
				"com/brimeto/geospatial/licensing/ILicensing$Stub:Com.Brimeto.Geospatial.Licensing.LicensingStub",
				"com/brimeto/geospatial/licensing/ILicensing$Stub$Proxy:Com.Brimeto.Geospatial.Licensing.LicensingStub/Proxy",
			};
		}
		return Lookup (package_com_brimeto_geospatial_licensing_mappings, klass);
	}

	public static void RegisterPackages ()
	{
		var namespaces = new [] {
			"com/brimeto/geospatial/licensing",
		};
		var packageKlasses = new Converter<string, Type>[] {
			lookup_com_brimeto_geospatial_licensing_package,
		};
		TypeManager.RegisterPackages (namespaces, packageKlasses);
	}

	private static Type Lookup (string[] mappings, string javaType)
	{
		var t     = TypeManager.LookupTypeMapping (mappings, javaType);
		// A name with no mapping yields null before Type.GetType is ever called.
		if (t == null)
			return null;
		return Type.GetType (t);
	}
}
}
