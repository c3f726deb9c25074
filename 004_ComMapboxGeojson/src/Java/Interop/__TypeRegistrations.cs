/*
 * Registers an empty set of Java package mappings with the type manager; Lookup maps a Java type
 * name to a .NET Type, or null when unmapped.
 */
using System;
using Android.Runtime;

namespace Java.Interop {

	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[] { },
					new Converter<string, Type>[] { });
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			return t == null ? null : Type.GetType (t);
		}
	}
}
