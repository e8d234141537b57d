/*
 * Base for jobs that need the database: the job factory injects SessionManager, and Execute
 * records the job name, logs the start and runs Exec synchronously before returning an already
 * completed task.
 */
using Common.Logging;
using jalneLio.Common.Domain.DAL;
using System.Threading.Tasks;
using Quartz;
namespace jalneLio.Pos.PeriodicalTasks
{
	public abstract class HibernateJob : IJob
	{
		protected readonly ILog Log;

		protected abstract void Exec(IJobExecutionContext context);

		protected HibernateJob()
		{
			Log = LogManager.GetLogger(GetType());
		}

		public virtual ISessionManager SessionManager { get; set; }

		public Task Execute(IJobExecutionContext context)
		{
			JobName = context?.JobDetail?.Key?.Name ?? GetType().Name;

			Log.Info($"Executing job {JobName}..");
			Exec(context);
			return Task.CompletedTask;
		}
		
		protected string JobName { get; private set; }
	}
}
