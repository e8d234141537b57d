/*
 * Process entry point. It configures logging, thread-pool limits, an unhandled-exception logger
 * and a TLS certificate check, then hands control to a helper that runs JalneLioPosService either
 * as a Windows service or as a console application. The static constructor runs before Main, so
 * the logger is configured from nlog.config before anything else logs. The certificate callback
 * accepts a server certificate only when there are no SSL policy errors. Otherwise it writes a
 * detailed report of the certificate, the sender and the chain to the log and rejects the
 * certificate.
 */
using System;
using System.Net;
using System.Threading;
using LightInject;
using Alrilix.Common;
using Common.Logging;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Globalization;
using System.IO;
using Alrilix.Common.Extensions;
using jalneLio.Pos.Services;

namespace jalneLio.Pos.WinService
{
	static class PosServiceHost
	{
		static PosServiceHost()
		{
			SetLogsPath();
		}

		static void Main()
		{
			// Raises the minimum worker and I/O completion thread counts to 200 each, so the pool
			// creates that many threads on demand without throttled growth, and lifts both upper
			// limits to 50000.
			ThreadPool.SetMinThreads(200, 200);
			ThreadPool.SetMaxThreads(50000, 50000);
			InitializeApplication();
		}

		private static void InitializeApplication()
		{
			ServiceClientUtil.SyncCallDurationThreshold = TimeSpan.FromSeconds(10);
			// The handler only logs; it does not handle or suppress the exception.
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			// Replaces the process-wide certificate check for every outgoing HTTPS connection made
			// through ServicePointManager.
			ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
			WindowsServiceHelper.RunAsServiceOrConsole<JalneLioPosService>();
		}

		/// <summary>
		/// Builds a LightInject container from the loaded assemblies marked with
		/// CompositionRootTypeAttribute; only assemblies already loaded into the AppDomain when it
		/// is called are scanned.
		/// </summary>
		private static ServiceContainer ConfigureContainer()
		{
			var container = new ServiceContainer(ContainerOptions.Default);

			var assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (var assembly in assemblies)
			{
				if (assembly.HasAttribute<CompositionRootTypeAttribute>())
				{
					container.RegisterAssembly(assembly);
				}
			}

			return container;
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// ExceptionObject is cast with as, so a thrown object that is not an Exception is
			// logged as null.
			LogManager.GetLogger(typeof(PosServiceHost)).ErrorFormat(
				"Unexpected jalneLioPOS service error: {0}", e.ExceptionObject as Exception);
		}

		private static void SetLogsPath()
		{
			var appDir = AppDomain.CurrentDomain.BaseDirectory;
			var configFilePath = Path.Combine(appDir, "nlog.config");
			var logsPath = Path.Combine(appDir, "Logs");
			LogExtensions.ConfigureLogger(configFilePath, logsPath);
		}

		private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// No policy errors means the certificate passed normal validation, so it is accepted
			// without logging.
			if (sslPolicyErrors == SslPolicyErrors.None)
			{
				return true;
			}

			var log = LogManager.GetLogger(typeof(PosServiceHost));

			try
			{
				var sb = new StringBuilder();
				sb.Append("Certificate error: ");
				sb.AppendLine(sslPolicyErrors.ToString());
				sb.Append("certificate issuer: ");
				sb.AppendLine(certificate.Issuer);
				sb.Append("certificate subject: ");
				sb.AppendLine(certificate.Subject);
				sb.Append("sender: ");
				// The sender's type varies: a string is logged as it is, a WebRequest by its URI
				// and content length, and anything else by ToString.
				var senderString = sender as string;

				if (senderString != null)
				{
					sb.AppendLine(senderString);
				}
				else
				{
					var senderWebReq = sender as WebRequest;

					if (senderWebReq != null)
					{
						sb.Append("RequestUri: ");
						sb.AppendLine(senderWebReq.RequestUri.AbsoluteUri);
						sb.Append("ContentLength: ");
						sb.AppendLine(senderWebReq.ContentLength.ToString(CultureInfo.CurrentCulture));
					}
					else
					{
						sb.AppendLine(sender.ToString());
					}
				}
				sb.Append("Chain revocation flag: ");
				sb.AppendLine(chain.ChainPolicy.RevocationFlag.ToString());
				sb.Append("Chain revocation mode: ");
				sb.AppendLine(chain.ChainPolicy.RevocationMode.ToString());
				sb.Append("Chain verification flag: ");
				sb.AppendLine(chain.ChainPolicy.VerificationFlags.ToString());
				sb.Append("Chain verification time: ");
				sb.AppendLine(chain.ChainPolicy.VerificationTime.ToLongDateString());
				sb.Append("Chain status length: ");
				sb.AppendLine(chain.ChainStatus.Length.ToString());

				// Writes one line per chain status entry, numbered from 0; an empty ChainStatus
				// adds no lines.
				for (var i = 0; i < chain.ChainStatus.Length; i++)
				{
					sb.Append("Chain status ");
					sb.Append(i);
					sb.Append(" : ");
					sb.Append(chain.ChainStatus[i].Status);
					sb.Append(" : ");
					sb.AppendLine(chain.ChainStatus[i].StatusInformation);
				}

				sb.Append("Chain application policy count: ");
				sb.AppendLine(chain.ChainPolicy.ApplicationPolicy.Count.ToString());
				sb.Append("Chain certificate policy count: ");
				sb.AppendLine(chain.ChainPolicy.CertificatePolicy.Count.ToString());
				log.Error(sb.ToString());
			}
			catch (Exception ex)
			{
				log.Error(ex.ToString());
			}

			return false;
		}
	}
}
