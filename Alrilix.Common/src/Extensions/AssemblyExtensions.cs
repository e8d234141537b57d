/*
 * Tells whether an assembly carries an attribute of the given type, passing false for inherit to
 * IsDefined.
 */
using System;
using System.Reflection;

namespace Alrilix.Common.Extensions
{
	public static class AssemblyExtensions
	{
		public static bool HasAttribute<TAttribute>(this Assembly assembly) where TAttribute : Attribute
		{
			return assembly.IsDefined(typeof(TAttribute), false);
		}
	}
}
