/*
 * Wraps every call to the main server: it runs the call through ServiceCaller with the host and
 * credentials from PosSettings, times it, and feeds the shared statistics holder. Successful calls
 * refresh the last-call time and, when named and slow enough, add a duration entry. Failed calls
 * add a throttled error entry and are rethrown. UploadStatistics takes the accumulated statistics,
 * clearing them, and sends them through the replication service.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using Common.Logging;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Service.Contracts.Front;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Service.Contracts.Replication.Data;
using Alrilix.Common.Wcf;

namespace jalneLio.Pos.Services
{
	public static class ServiceClientUtil
	{
		private static readonly Lazy<ILog> lazyLog = new Lazy<ILog>(() => LogManager.GetLogger(typeof(ServiceClientUtil)));
		private static ILog Log { get { return lazyLog.Value; }}

		private static readonly PosStatisticsHolder statisticsHolder = new PosStatisticsHolder();

		/// <summary>
		/// This is zero unless set, and while it is zero every successful named call is recorded
		/// regardless of duration.
		/// </summary>
		public static TimeSpan SyncCallDurationThreshold { get; set; }

		public static void Run<TServiceContract>(
			PosSettings posSettings,
			Action<TServiceContract> serviceCall,
			string methodNameForStats)
			where TServiceContract : class
		{
			// Adapts an action to Call by returning a dummy true, so void calls get the same
			// timing, logging and statistics.
			Call<TServiceContract, bool>(posSettings, service =>
			{
				serviceCall(service);
				return true;
			}, methodNameForStats);
		}

		public static void Run(PosSettings posSettings, Action<IJalneLioService> serviceCall, string methodNameForStats)
		{
			Run<IJalneLioService>(posSettings, serviceCall, methodNameForStats);
		}

		public static TResult Call<TResult>(this PosSettings posSettings, Func<IJalneLioService, TResult> serviceCall, string methodNameForStats = null, TimeSpan? timeout = null)
		{
			return Call<IJalneLioService, TResult>(posSettings, serviceCall, methodNameForStats, timeout);
		}

		public static TResult Call<TServiceContract, TResult>(
			this PosSettings posSettings,
			Func<TServiceContract, TResult> serviceCall,
			string methodNameForStats,
			TimeSpan? timeout = null)
			where TServiceContract : class
		{
			var sw = Stopwatch.StartNew();
			try
			{
				// The caller's diagnostic headers are logged only when this code runs inside an
				// incoming WCF operation.
				if (OperationContext.Current != null)
				{
					var diagnostic = GetAdditionalHeaders();
					if (!string.IsNullOrEmpty(diagnostic))
					{
						Log.Debug("DiagnosticInformation: " + diagnostic);
					}
				}
				var result = ServiceCaller.Call(serviceCall,
					posSettings.MainServerHost,
					null,
					posSettings.UserName,
					posSettings.UserPassword, timeout);

				sw.Stop();

				// Calls over one second are logged as warnings whether or not a method name was
				// given.
				if (sw.ElapsedMilliseconds > 1000)
				{
					Log.Warn(string.Format("'{0}' call: {1} ms", methodNameForStats, sw.ElapsedMilliseconds));
				}

				statisticsHolder.UpdateLastCallDate();

				if (!string.IsNullOrEmpty(methodNameForStats) && sw.Elapsed >= SyncCallDurationThreshold)
				{
					statisticsHolder.AddSyncCallInfo(new PosSyncCallInfo(methodNameForStats, sw.Elapsed));
				}

				return result;
			}
			catch (Exception ex)
			{
				sw.Stop();

				var message = ex.GetFaultMessage();

				// Unnamed calls and unreachable-endpoint failures are left out of the error
				// statistics; the error is still logged and then rethrown with its original stack.
				if (!string.IsNullOrEmpty(methodNameForStats) && !(ex is EndpointNotFoundException))
				{
					statisticsHolder.AddErrorInfoIfRequired(message);
				}
					
				Log.Error(string.Format("'{0}' call: {1} ms. Server call failed. Exception: {2}", methodNameForStats, sw.ElapsedMilliseconds, message));
				throw;
			}
		}

		public static void UploadStatistics(this PosSettings posSettings)
		{
			// The holder is emptied before the upload, so if the upload throws, the taken
			// statistics are not put back.
			var stat = statisticsHolder.GetStatisticsAndClear();
			var statistics = new jalneLio.Service.Contracts.Replication.Data.PosStatistics
			{
				OrganizationExternalId = posSettings.OrganizationId,
				PosId = posSettings.Id,
				SynCallInfos = stat.SyncCallInfos,
				ErrorInfos = stat.ErrorInfos,
				LastFrontCallDate = stat.LastCallDate
			};

			// This upload is itself a named call, so its own timing and any error land in the next
			// batch.
			ServiceClientUtil.Run<IJalneLioReplicationService>(
				posSettings,
				service => service.UploadStatistics(statistics),
				"UploadStatistics");
		}

		private static string GetAdditionalHeaders()
		{
			var headers = new List<string>();

			var computerName = GetHeader<string>("ComputerName");
			if (!string.IsNullOrEmpty(computerName))
			{
				headers.Add("ComputerName: " + computerName);
			}

			var ipAddresses = GetHeader<string>("IpAddresses");
			if (!string.IsNullOrEmpty(ipAddresses))
			{
				headers.Add("IpAddresses: " + ipAddresses);
			}

			var orderNumber = GetHeader<string>("OrderNumber");
			if (!string.IsNullOrEmpty(orderNumber))
			{
				headers.Add("OrderNumber: " + orderNumber);
			}

			// Example: if only ComputerName X and OrderNumber 7 are present, the result is
			// "ComputerName: X, OrderNumber: 7"; with no headers it is an empty string.
			return headers.Any() ? string.Join(", ", headers) : string.Empty;
		}

		private static T GetHeader<T>(string name)
		{
			if (OperationContext.Current == null)
			{
				return default(T);
			}

			// FindHeader returns a negative index when no header with that name and namespace
			// exists.
			if (OperationContext.Current.IncomingMessageHeaders.FindHeader(name, "braratro") <= -1)
			{
				return default(T);
			}

			return OperationContext.Current.IncomingMessageHeaders.GetHeader<T>(name, "braratro");
		}
	}
}
