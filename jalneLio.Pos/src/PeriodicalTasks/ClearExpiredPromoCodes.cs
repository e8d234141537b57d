/*
 * Loads every AvailablePromoCode registered more than 48 hours ago and deletes each one through
 * the session inside a single transaction. Failures are logged as a warning and not rethrown.
 */
using System;
using jalneLio.Pos.Bo;
using jalneLio.Pos.Services;
using NHibernate;
using Quartz;
using NHibernate.Criterion;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class ClearExpiredPromoCodes : HibernateJob
	{
		private readonly TimeSpan availableCodeTtl = TimeSpan.FromHours(48);

		protected override void Exec(IJobExecutionContext context)
		{
			try
			{
				SessionManager.RunTransacted(session =>
				{
					var expiredCodes = session.CreateCriteria(typeof (AvailablePromoCode))
						.Add(Restrictions.Lt("WhenRegistered", DateTime.Now.Subtract(availableCodeTtl)))
						.List<AvailablePromoCode>();

                    // An empty result leaves the transaction with nothing to delete.
                    foreach (var expiredCode in expiredCodes)
                        session.Delete(expiredCode);
				});
			}
			catch(Exception ex)
			{
				Log.Warn("Cannot remove expired codes", ex);
			}
		}
	}
}
