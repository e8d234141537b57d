// Stand-in for the Quartz.Plugins package, which is not served for Quartz 3 here: the XML job-file
// plugin that SchedulerHost names. It hands the file on to Quartz's own XMLSchedulingDataProcessor.
using System.Threading;
using System.Threading.Tasks;
using Quartz.Simpl;
using Quartz.Spi;
using Quartz.Xml;

namespace Quartz.Plugin.Xml
{
	public class XMLSchedulingDataProcessorPlugin : ISchedulerPlugin
	{
		private IScheduler scheduler;

		/// <summary>
		/// Comma-separated job files; "~" is the application's base folder.
		/// </summary>
		public string FileNames { get; set; }

		public Task Initialize(string pluginName, IScheduler scheduler, CancellationToken cancellationToken = default(CancellationToken))
		{
			this.scheduler = scheduler;
			return Task.CompletedTask;
		}

		public async Task Start(CancellationToken cancellationToken = default(CancellationToken))
		{
			var typeLoadHelper = new SimpleTypeLoadHelper();
			typeLoadHelper.Initialize();
			foreach (var fileName in (FileNames ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				var processor = new XMLSchedulingDataProcessor(typeLoadHelper);
				await processor.ProcessFileAndScheduleJobs(fileName.Trim(), scheduler, cancellationToken).ConfigureAwait(false);
			}
		}

		public Task Shutdown(CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.CompletedTask;
		}
	}
}
