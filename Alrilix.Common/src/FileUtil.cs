using System;

namespace Alrilix.Common
{
	public static class FileUtil
	{
		/// <summary>
		/// The application's base folder.
		/// </summary>
		public static string GetCurrentDirPath()
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}
	}
}
