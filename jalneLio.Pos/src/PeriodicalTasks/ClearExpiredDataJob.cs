/*
 * Deletes stale rows in one transaction and logs each row count. It removes sent orders older than
 * three days together with their items, order-to-user bindings older than fourteen days, and every
 * processed promo-code request.
 */
using System;
using NHibernate;
using Quartz;
using Module.Common;

namespace jalneLio.Pos.PeriodicalTasks
{
	[DisallowConcurrentExecution]
	public sealed class ClearExpiredDataJob : HibernateJob
	{
		private readonly TimeSpan orderInfoTtl = TimeSpan.FromDays(3);
		private readonly TimeSpan userBindingTtl = TimeSpan.FromDays(14);

		protected override void Exec(IJobExecutionContext context)
		{
			try
			{
				// One timestamp feeds both order deletions, so the item query and the order-info
				// query use the same deadline.
				var now = DateTime.Now;

				SessionManager.RunTransacted(session =>
				{
					int deleted;

					// Items go first because they are found through the ids of matching
					// PosOrderInfo rows; deleting those orders first would leave the items
					// unmatched.
					deleted = session.CreateSQLQuery(
						"DELETE FROM PosOrderItem WHERE OrderId IN (SELECT Id FROM PosOrderInfo WHERE IsSent=1 AND WhenRegistered < :deadline)"
						).SetParameter("deadline", now.Subtract(orderInfoTtl)).ExecuteUpdate();
					Log.Info($"{deleted} PosOrderItem deleted");

					deleted = session.CreateSQLQuery(
						"DELETE FROM PosOrderInfo WHERE IsSent=1 AND WhenRegistered < :deadline"
						).SetParameter("deadline", now.Subtract(orderInfoTtl)).ExecuteUpdate();
					Log.Info($"{deleted} PosOrderInfo deleted");

					deleted = session.CreateSQLQuery(
						"DELETE FROM PosOrderToUserBinding WHERE WhenCreated < :deadline"
						).SetParameter("deadline", now.Subtract(userBindingTtl)).ExecuteUpdate();
					Log.Info($"{deleted} PosOrderToUserBinding deleted");

					deleted = session.CreateSQLQuery(
						"DELETE FROM PromoCodesRequest where IsProcessed=1"
						).ExecuteUpdate();
					Log.Info($"{deleted} PromoCodesRequest deleted");
				});
			}
			catch(Exception ex)
			{
				Log.Warn("Cannot remove expired data", ex);
			}
		}
	}
}
