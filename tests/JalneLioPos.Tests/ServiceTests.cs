/*
 * Starts the built service under mono-service twice on one database and checks each run comes up,
 * answers on both endpoints and stops on SIGTERM. The second start must report the schema already
 * up to date. Process output is read asynchronously into one locked buffer that the assertions
 * search.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using jalneLio.Pos.Contracts.Services;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Front.Exceptions;
using Xunit;

namespace jalneLio.Pos.Tests
{
	[Collection("pos")]
	public class ServiceTests
	{
		[Fact]
		public void ServiceStartsOpensItsEndpointsAndStopsTwiceOnOneDatabase()
		{
			// For BaseDir ".../bin/Debug/net48/", trimming and taking the parent gives
			// ".../bin/Debug", so configuration is "Debug".
			var configuration = Path.GetFileName(Path.GetDirectoryName(PosFixture.BaseDir.TrimEnd('/', '\\')));
			var folder = Path.GetFullPath(Path.Combine(PosFixture.BaseDir, "../../../../../jalneLio.Pos.WinService/bin", configuration, "net48"));
			for (var start = 1; start <= 2; start++)
			{
				var output = new StringBuilder();
				// A new lock file for each start keeps the first run's lock from blocking the
				// second.
				var lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock");
				var info = new ProcessStartInfo("mono-service", $"--debug -l:{lockFile} JalneLioPosService.exe")
				{
					WorkingDirectory = folder,
					UseShellExecute = false,
					RedirectStandardOutput = true,
					RedirectStandardError = true
				};
				// Makes Mono ignore path case and separator differences.
				info.EnvironmentVariables["MONO_IOMAP"] = "all";
				using (var service = Process.Start(info))
				{
					// The handlers run on other threads, so writes and reads share a lock.
					DataReceivedEventHandler collect = (sender, e) => { lock (output) output.AppendLine(e.Data); };
					service.OutputDataReceived += collect;
					service.ErrorDataReceived += collect;
					service.BeginOutputReadLine();
					service.BeginErrorReadLine();
					Func<string, bool> said = text => { lock (output) return output.ToString().Contains(text); };
					try
					{
						Assert.True(PosFixture.Eventually(() => said("host ready") || said("Fatal error") || service.HasExited, 120), "no start in 120 s");
						Assert.False(said("Fatal error"), output.ToString());
						Assert.True(start == 1 || said("Database schema is already up-to-date"), output.ToString());

						Call<IJalneLioPosConfigurationService>("http://localhost:8731/JalneLioPosConfigurationService", service => service.Ping());
						var fault = Assert.Throws<FaultException<JalneLioServiceFault>>(() =>
							Call<IJalneLioService>("http://localhost:8732/JalneLioService", front => front.GetFrontSettings(PosFixture.Org)));
						// The front call faults because this database has no PosBonusSettings.
						Assert.Contains("PosBonusSettings", fault.Detail.Message);

						Process.Start("kill", "-TERM " + service.Id).WaitForExit();
						Assert.True(service.WaitForExit(60000), "no stop in 60 s");
						// The untimed WaitForExit also waits for the redirected output to finish
						// before "stopped successfully" is checked.
						service.WaitForExit();
						Assert.True(said("stopped successfully"), output.ToString());
					}
					finally
					{
						// Kills a service that did not stop, so the next start or run is not
						// blocked.
						if (!service.HasExited)
						{
							service.Kill();
						}

						File.Delete(lockFile);
					}
				}
			}
		}

		private static void Call<TContract>(string address, Action<TContract> call)
		{
			// One channel per call with a 30 s send timeout; Abort in finally drops the factory
			// even after a fault.
			var factory = new ChannelFactory<TContract>(new BasicHttpBinding { SendTimeout = TimeSpan.FromSeconds(30) }, address);
			try
			{
				call(factory.CreateChannel());
			}
			finally
			{
				factory.Abort();
			}
		}
	}
}
