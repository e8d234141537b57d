using System;
using System.Collections.Generic;
using System.ServiceModel;
using NLog;

namespace Alrilix.Common.Wcf
{
	public static class ServiceHostExtensions
	{
		private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

		public static void StartAll(this IEnumerable<ServiceHost> hosts)
		{
			foreach (var host in hosts)
			{
				host.Open();
			}
		}

		/// <summary>
		/// Closes each host within the timeout and aborts the hosts that fail to close; never throws.
		/// </summary>
		public static void StopAllSafe(this IEnumerable<ServiceHost> hosts, TimeSpan timeout)
		{
			foreach (var host in hosts)
			{
				try
				{
					host.Close(timeout);
				}
				catch (Exception ex)
				{
					Log.Warn(ex, "Service host {0} did not close and is aborted", host.Description?.Name);
					host.Abort();
				}
			}
		}
	}
}
