/*
 * Creates Quartz jobs through the property-setting factory, counts how many times each job type is
 * instantiated, and hands the shared session manager to every HibernateJob it builds. Each NewJob
 * call first bumps the per-type counter, then builds the job, then checks whether ten minutes have
 * passed since the last dump. If they have, it logs the counts, largest first, and resets them.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using jalneLio.Common.Domain.DAL;
using NLog;
using Quartz;
using Quartz.Spi;
using SystemTime = Module.Common.SystemTime;

namespace jalneLio.Pos.PeriodicalTasks
{
	public class BaseJobFactory : Quartz.Simpl.PropertySettingJobFactory
	{
		private readonly ILogger log = LogManager.GetCurrentClassLogger();
		private readonly JobExecutionStatistics statistics = new JobExecutionStatistics();
		/// <summary>
		/// Set at construction, so the first dump comes from the first NewJob call made at least
		/// ten minutes after the factory was created.
		/// </summary>
		private DateTime lastPrintStatistics = SystemTime.Now;

		private readonly TimeSpan printStatisticsPeriod = TimeSpan.FromMinutes(10);

		public virtual ISessionManager SessionManager { get; set; }
		public virtual int BatchProcessingSize { get; set; }
	
		public override IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
		{
			statistics.IncJobCallCount(bundle);

			var job = base.NewJob(bundle, scheduler);
			var hibernateJob = job as HibernateJob;
			if (hibernateJob != null)
			{
				hibernateJob.SessionManager = SessionManager;
			}

			PrintStatistics();

			return job;
		}

		private void PrintStatistics()
		{
			var now = SystemTime.Now;

			var printStatisticsDuration = now - lastPrintStatistics;
			if (printStatisticsDuration < printStatisticsPeriod)
			{
				return;
			}

			var statisticsString = statistics.GetStatisticsAndClear();

			var message = "Quartz job calls for " + printStatisticsDuration + Environment.NewLine + statisticsString;
			log.Debug(message);

			lastPrintStatistics = now;
		}

		private sealed class JobExecutionStatistics
		{
			private readonly ConcurrentDictionary<string, int> Executions = new ConcurrentDictionary<string, int>();

			public void IncJobCallCount(TriggerFiredBundle bundle)
			{
				var jobTypeName = bundle.JobDetail.JobType.Name;

				Executions.AddOrUpdate(
					jobTypeName,
					newKey => 1,
					(existingKey, existingValue) => existingValue + 1);
			}

			public string GetStatisticsAndClear()
			{
				var execArray = Executions.ToArray();

				Executions.Clear();

				var sb = new StringBuilder();
				foreach (var kvp in execArray.OrderByDescending(kvp => kvp.Value))
				{
					// The job type name is left-aligned in 45 columns and the count right-aligned
					// in 5, one line per type.
					sb.AppendFormat("{0, -45}{1, 5}{2}", kvp.Key, kvp.Value, Environment.NewLine);
				}
				return sb.ToString();
			}
		}
	}
}
