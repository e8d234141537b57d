/*
 * Wraps one or more Quartz schedulers built from SchedulerInfo descriptions, each with its own
 * instance name, job factory and optional XML job file. Schedulers are created in the constructor
 * and are started and shut down together in list order. Each asynchronous Quartz call is waited on
 * in turn, so these methods block.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;

namespace jalneLio.Pos.WinService.Quartz
{
	public sealed class SchedulerHost
	{
		private readonly List<IScheduler> schedulers = new List<IScheduler>();

		public SchedulerHost(IEnumerable<SchedulerInfo> schedulerInfos)
		{
			foreach (var schedulerInfo in schedulerInfos)
			{
				// Waits synchronously on Quartz's asynchronous factory, then replaces the
				// scheduler's job factory with the caller's.
				var scheduler = new StdSchedulerFactory(GetSchedulerSettings(schedulerInfo)).GetScheduler().GetAwaiter().GetResult();
				scheduler.JobFactory = schedulerInfo.JobFactory;
				schedulers.Add(scheduler);
			}
		}

		private static NameValueCollection GetSchedulerSettings(SchedulerInfo schedulerInfo)
		{
			// Uses an in-memory job store, so nothing persists beyond the process, and 10 worker
			// threads. A trigger more than 60000 ms (one minute) late counts as misfired.
			var settings = new NameValueCollection
			{
				["quartz.threadPool.type"] = "Quartz.Simpl.SimpleThreadPool, Quartz",
				["quartz.threadPool.threadCount"] = "10",
				["quartz.threadPool.threadPriority"] = "Normal",
				["quartz.scheduler.instanceName"] = schedulerInfo.Name,
				["quartz.jobStore.misfireThreshold"] = "60000",
				["quartz.jobStore.type"] = "Quartz.Simpl.RAMJobStore, Quartz"
			};

			// Without a ConfigFile no XML plugin is configured, so no jobs are loaded from a file.
			if (!string.IsNullOrEmpty(schedulerInfo.ConfigFile))
			{
				settings["quartz.plugin.xml.type"] = "Quartz.Plugin.Xml.XMLSchedulingDataProcessorPlugin, Quartz.Plugins";
				settings["quartz.plugin.xml.fileNames"] = schedulerInfo.ConfigFile;
			}
			return settings;
		}

		public void StartAll()
		{
			foreach (var scheduler in schedulers)
			{
				scheduler.Start().GetAwaiter().GetResult();
			}
		}

		public void StopAll()
		{
			foreach (var scheduler in schedulers)
			{
				scheduler.Shutdown().GetAwaiter().GetResult();
			}
		}

		public IScheduler this[string schedulerName]
		{
			// Single throws when no scheduler, or more than one, has the given name.
			get { return schedulers.Single(s => s.SchedulerName == schedulerName); }
		}
	}

	public sealed class SchedulerInfo
	{
		public string Name { get; set; }
		public string ConfigFile { get; set; }
		public IJobFactory JobFactory { get; set; }
	}
}
