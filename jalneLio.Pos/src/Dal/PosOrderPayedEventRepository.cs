/*
 * Queries stored payment events: one by its external order id, or a batch ordered by payment time.
 */
using System.Collections.Generic;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using NHibernate;
using NHibernate.Criterion;

namespace jalneLio.Pos.Dal
{
	public sealed class PosOrderPayedEventRepository : Repository<PosOrderPayedEvent>
	{
		public PosOrderPayedEvent TryGetBy(ISession session, string orderId)
		{
			// UniqueResult gives null when no event has this ExternalOrderId and throws when
			// several do.
			return session.CreateCriteria(typeof(PosOrderPayedEvent))
				.Add(Restrictions.Eq("ExternalOrderId", orderId))
				.UniqueResult<PosOrderPayedEvent>();
		}

		public IList<PosOrderPayedEvent> GetNotSent(ISession session, int limit)
		{
			// Takes up to limit events, earliest WhenPayed first; no field filters them, so every
			// stored event is a candidate.
			return QueryOver.Of<PosOrderPayedEvent>()
				.GetExecutableQueryOver(session)
				.OrderBy(pope => pope.WhenPayed)
				.Asc
				.Take(limit)
				.List();
		}
	}
}
