// Stand-in for Xamarin.Android's Java.Interop.TypeManager: which managed type wraps an object of a given Java class.
// Binding assemblies register their package lookups (their Java.Interop.__TypeRegistrations.RegisterPackages, which
// the runtime calls, as here on the first lookup, for every loaded assembly that has one).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Java.Interop {
	public static class TypeManager {
		static readonly object sync = new object ();
		static readonly Dictionary<string, List<Converter<string, Type>>> packages = new Dictionary<string, List<Converter<string, Type>>> ();
		static readonly HashSet<Assembly> registered = new HashSet<Assembly> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			lock (sync) {
				for (int i = 0; i < packages.Length; i++) {
					List<Converter<string, Type>> list;
					if (!TypeManager.packages.TryGetValue (packages [i], out list))
						TypeManager.packages.Add (packages [i], list = new List<Converter<string, Type>> ());
					list.Add (lookups [i]);
				}
			}
		}

		/// <summary>
		/// Finds javaType in mappings ("java/name:Managed.Type" entries) and gives the managed type name, nested
		/// types joined with + as Type.GetType reads them; null if javaType is not listed.
		/// </summary>
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			foreach (var mapping in mappings) {
				int colon = mapping.IndexOf (':');
				if (colon == javaType.Length && string.CompareOrdinal (mapping, 0, javaType, 0, colon) == 0)
					return mapping.Substring (colon + 1).Replace ('/', '+');
			}
			return null;
		}

		/// <summary>The managed type registered for the Java class (JNI name), or null.</summary>
		public static Type GetJavaToManagedType (string className)
		{
			RegisterLoadedAssemblies ();
			int slash = className.LastIndexOf ('/');
			List<Converter<string, Type>> lookups;
			lock (sync)
				if (slash < 0 || !packages.TryGetValue (className.Substring (0, slash), out lookups))
					return null;
			foreach (var lookup in lookups.ToArray ()) {
				var type = lookup (className);
				if (type != null)
					return type;
			}
			return null;
		}

		static void RegisterLoadedAssemblies ()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
				lock (sync)
					if (!registered.Add (assembly))
						continue;
				var registrations = assembly.IsDynamic ? null : assembly.GetType ("Java.Interop.__TypeRegistrations", false);
				var register = registrations?.GetMethod ("RegisterPackages", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
				register?.Invoke (null, null);
			}
		}
	}
}
