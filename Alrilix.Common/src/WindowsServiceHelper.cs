using System;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;

namespace Alrilix.Common
{
	public static class WindowsServiceHelper
	{
		/// <summary>
		/// Without a user session (a service, or mono-service) hands the service to ServiceBase.Run.
		/// In a console it starts the service, waits for Enter or Ctrl+C and stops it.
		/// </summary>
		public static void RunAsServiceOrConsole<TService>() where TService : ServiceBase, new()
		{
			var service = new TService();
			if (!Environment.UserInteractive)
			{
				ServiceBase.Run(service);
				return;
			}

			Invoke(service, "OnStart", new object[] { new string[0] });
			Console.WriteLine("{0} started. Press Enter or Ctrl+C to stop.", service.ServiceName);
			var stopRequested = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) =>
			{
				e.Cancel = true;
				stopRequested.Set();
			};
			Task.Factory.StartNew(() =>
			{
				Console.ReadLine();
				stopRequested.Set();
			}, TaskCreationOptions.LongRunning);
			stopRequested.Wait();
			Invoke(service, "OnStop", null);
			service.Dispose();
		}

		/// <summary>
		/// Calls the protected ServiceBase handler, as the service controller would.
		/// </summary>
		private static void Invoke(ServiceBase service, string handler, object[] args)
		{
			typeof(ServiceBase).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, args);
		}
	}
}
