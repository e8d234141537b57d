/*
 * Logs at Info level the machine name, every address the host name resolves to, and the POS
 * version. A resolution failure is logged as a warning instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Quartz;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class ComputerInformationLogJob : HibernateJob
	{
		protected override void Exec(IJobExecutionContext context)
		{
			try
			{
				var ipAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

			    var stringIpAddresses = new List<string>();
			    foreach (var ipaddress in ipAddresses)
			        stringIpAddresses.Add(ipaddress.ToString());

				// Addresses are joined with commas and no spaces.
				Log.Info(
					$"ComputerName:{Environment.MachineName}, IpAddresses:{string.Join(",", stringIpAddresses)}, Pos version: {PosVersion.CurrentVersion}");
			}
			catch(Exception ex)
			{
				Log.Warn("Cannot get ip addresses", ex);
			}
		}
	}
}
