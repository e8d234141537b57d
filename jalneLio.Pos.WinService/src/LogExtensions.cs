using NLog;
using NLog.Config;

namespace jalneLio.Pos.WinService
{
	/// <summary>
	/// Declared here, in PosServiceHost's own namespace, so that the call does not clash with
	/// LightInject's LogExtensions.
	/// </summary>
	internal static class LogExtensions
	{
		/// <summary>
		/// Loads NLog's configuration from the file; the file names the logs folder as ${var:logsDir}.
		/// </summary>
		public static void ConfigureLogger(string configFilePath, string logsPath)
		{
			var configuration = new XmlLoggingConfiguration(configFilePath);
			configuration.Variables["logsDir"] = logsPath;
			LogManager.Configuration = configuration;
		}
	}
}
