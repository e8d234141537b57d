/*
 * Reports the version number stamped on the assembly that holds this code.
 */
using System;
using System.Reflection;

namespace jalneLio.Pos
{
	public static class PosVersion
	{
		public static Version CurrentVersion => Assembly.GetExecutingAssembly().GetName().Version;
	}
}
