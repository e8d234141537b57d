/*
 * Records which orders have a bound user, together with the server's macro values, as one row per
 * order keyed by the order's Guid. BindOrderToUser inserts or refreshes that row,
 * GetBindedUserIfExists reads it, and UnbindOrder removes it.
 */
using System;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Common.Hibernate;
using jalneLio.Pos.Bo;
using NHibernate;
using NHibernate.Linq;
namespace jalneLio.Pos.Dal
{
	public sealed class PosOrderToUserBindingRepository : Repository<PosOrderToUserBinding>
	{
		public PosOrderToUserBinding GetBindedUserIfExists(ISession session, Guid orderId)
		{
			return session.QueryOver<PosOrderToUserBinding>()
			              .Where(b => b.Id == orderId)
			              .Take(1)
			              .SingleOrDefault();
		}

		public void UnbindOrder(ISession session, Guid orderId)
		{
			var binding = GetBindedUserIfExists(session, orderId);
			if (binding != null)
				Remove(session, binding);
		}

		public PosOrderToUserBinding BindOrderToUser(ISession session, Guid orderId, PosServerDependMacrodefsValues macrodefs)
		{
			HibernateUtil.Lock(session, orderId.ToString());

			var found = session.QueryOver<PosOrderToUserBinding>()
				.Where(binding => binding.Id == orderId)
				.Take(1)
				.SingleOrDefault();

			if (found != null)
			{
				// On a rebind only the macro values change; WhenCreated keeps the time of the
				// first bind.
				found.Macrodefs = macrodefs;
				Update(session, found);
				return found;
			}

			var newBinding = new PosOrderToUserBinding
			{
				Id = orderId,
				Macrodefs = macrodefs,
				WhenCreated = DateTime.Now
			};

			return Add(session, newBinding);
		}
	}
}
