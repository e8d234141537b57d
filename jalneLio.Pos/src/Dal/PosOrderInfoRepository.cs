/*
 * Queries stored POS orders through NHibernate in the caller's session: a lookup by external order
 * id, a batch of unsent orders, and the child orders of a parent.
 */
using System.Collections.Generic;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace jalneLio.Pos.Dal
{
	public class PosOrderInfoRepository : Repository<PosOrderInfo>
	{
		public PosOrderInfo GetByOrderIdIfExists(ISession session, string orderId)
		{
			// UniqueResult returns null when no order matches and throws when more than one row
			// has this OrderId.
			return session.CreateCriteria(typeof (PosOrderInfo))
				.Add(Restrictions.Eq("OrderId", orderId))
				.UniqueResult<PosOrderInfo>();
		}

		public IList<PosOrderInfo> GetNotSent(ISession session, int limit)
		{
			// Returns at most limit orders whose IsSent is false, oldest WhenRegistered first.
			return QueryOver.Of<PosOrderInfo>()
				.GetExecutableQueryOver(session)
				.Where(poi => !poi.IsSent)
				.OrderBy(poi => poi.WhenRegistered)
				.Asc
				.Take(limit)
				.List();
		}

		public IList<PosOrderInfo> GetOrdersByParent(ISession session, string parentOrderId)
		{
			return QueryOver.Of<PosOrderInfo>()
				.GetExecutableQueryOver(session)
				.Where(poi => poi.ParentOrderId == parentOrderId)
				.List();
		}
	}
}
