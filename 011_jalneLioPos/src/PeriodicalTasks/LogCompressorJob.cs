using Alrilix.Common;
using Quartz;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class LogCompressorJob : IJob
	{
		/// <summary>
		/// Exceptions from CompressLogs are neither caught nor logged here and go to Quartz.
		/// </summary>
		public void Execute(IJobExecutionContext context)
		{
			LogsCompressor.CompressLogs();
		}
	}
}
