/*
 * Registers package-to-type lookups with TypeManager; both arrays are empty, so none are added.
 * Lookup returns the mapped managed Type, or null when there is no mapping.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Interop {
	internal class __TypeRegistrations {

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[] {
					},
					new Converter<string, Type>[] {
					});
		}

		static Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			return type == null? null : Type.GetType (type);
		}
	}
}
