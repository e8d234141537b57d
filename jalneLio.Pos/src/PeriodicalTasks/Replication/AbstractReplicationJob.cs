/*
 * Base for replication jobs: it loads the PosSettings singleton in its own transaction and passes
 * it to the subclass's Execute. The run is skipped when the POS has not been configured yet.
 */
using System;
using Common.Logging;
using jalneLio.Common.Domain.DAL;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Extensions;
using jalneLio.Pos.Services;
using jalneLio.Service.Contracts.Replication;
using jalneLio.Common.Domain.BO.DB;
using NHibernate;
using Quartz;

namespace jalneLio.Pos.PeriodicalTasks.Replication
{
	[DisallowConcurrentExecution]
	public abstract class AbstractReplicationJob : HibernateJob
	{
		protected override void Exec(IJobExecutionContext context)
		{
			try
			{
				var posSettings = SessionManager.CallTransacted(session => session.TryGetSingleton<PosSettings>());
				if (posSettings == null)
				{
					Log.Debug("Pos settings not found. Perform POS-server configure first.");
					return;
				}

				Execute(context, posSettings);
			}
			catch (Exception ex)
			{
				// Any exception from loading settings or from the subclass is logged as an error
				// and swallowed, so the next trigger still runs.
				Log.Error($"Error while processing job {GetType().FullName}: {ex.GetFaultMessage()}");
			}
		}

		protected abstract void Execute(IJobExecutionContext context, PosSettings posSettings);
	}
}
