using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NLog;
using NLog.Targets;

namespace Alrilix.Common
{
	public static class LogsCompressor
	{
		/// <summary>
		/// Replaces each *.log file in the Logs folder of the application by a .zip of the same name,
		/// except the files that NLog's file targets are writing now.
		/// </summary>
		public static void CompressLogs()
		{
			var logsDir = Path.Combine(FileUtil.GetCurrentDirPath(), "Logs");
			if (!Directory.Exists(logsDir))
			{
				return;
			}

			var currentFiles = GetCurrentLogFiles();
			foreach (var file in Directory.GetFiles(logsDir, "*.log"))
			{
				if (currentFiles.Contains(Path.GetFullPath(file)))
				{
					continue;
				}

				var zipPath = Path.ChangeExtension(file, ".zip");
				File.Delete(zipPath);
				using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
				{
					zip.CreateEntryFromFile(file, Path.GetFileName(file), CompressionLevel.Optimal);
				}

				File.Delete(file);
			}
		}

		private static HashSet<string> GetCurrentLogFiles()
		{
			var targets = LogManager.Configuration?.AllTargets.OfType<FileTarget>() ?? Enumerable.Empty<FileTarget>();
			var logEvent = LogEventInfo.CreateNullEvent();
			return new HashSet<string>(
				targets.Select(target => Path.GetFullPath(target.FileName.Render(logEvent))),
				StringComparer.OrdinalIgnoreCase);
		}
	}
}
