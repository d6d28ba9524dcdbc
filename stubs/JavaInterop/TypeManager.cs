// Stand-in for Java.Interop.TypeManager of the Android runtime (Mono.Android), which is not rebuilt:
// it keeps the Java packages a binding registers with their lookups, and finds the .NET type of a
// Java class name through them.
using System;
using System.Collections.Generic;

namespace Java.Interop {

	public static class TypeManager {

		static readonly Dictionary<string, Converter<string, Type>> packageLookups = new Dictionary<string, Converter<string, Type>> ();

		public static void RegisterPackages (string[] packages, Converter<string, Type>[] lookups)
		{
			lock (packageLookups) {
				for (int i = 0; i < packages.Length; i++)
					packageLookups [packages [i]] = lookups [i];
			}
		}

		// mappings: "java/Name$Inner:Managed.Name/Inner", sorted by Java name without regard to case.
		// Gives the .NET name in the form Type.GetType reads (nested types joined with '+').
		public static string LookupTypeMapping (string[] mappings, string javaType)
		{
			int lo = 0, hi = mappings.Length - 1;
			while (lo <= hi) {
				int mid = (lo + hi) / 2;
				string entry = mappings [mid];
				int colon = entry.IndexOf (':');
				string javaName = entry.Substring (0, colon);
				int c = string.Compare (javaName, javaType, StringComparison.OrdinalIgnoreCase);
				if (c == 0)
					return javaName == javaType ? entry.Substring (colon + 1).Replace ('/', '+') : null;
				if (c < 0)
					lo = mid + 1;
				else
					hi = mid - 1;
			}
			return null;
		}

		// The runtime's lookup: className as "com/example/Outer$Inner"; null when no registered package knows it.
		public static Type GetJavaToManagedType (string className)
		{
			int slash = className.LastIndexOf ('/');
			string package = slash < 0 ? "" : className.Substring (0, slash);
			Converter<string, Type> lookup;
			lock (packageLookups) {
				if (!packageLookups.TryGetValue (package, out lookup))
					return null;
			}
			return lookup (className);
		}
	}
}
