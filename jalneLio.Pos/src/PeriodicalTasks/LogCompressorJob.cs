/*
 * Runs the shared log compressor synchronously on each trigger; overlapping runs of this job are
 * not started.
 */
using Alrilix.Common;
using System.Threading.Tasks;
using Quartz;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class LogCompressorJob : IJob
	{
		public Task Execute(IJobExecutionContext context)
		{
			LogsCompressor.CompressLogs();
			return Task.CompletedTask;
		}
	}
}
