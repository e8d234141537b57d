/*
 * Keeps at most one external-user binding per order and uses the order's Guid as the binding's Id.
 * BindOrderToExternalId inserts or overwrites that binding, UnbindOrderFromExternalId deletes it
 * if present, and GetNotSent reads a batch.
 */
using System;
using System.Collections.Generic;
using jalneLio.Common.Hibernate.DAL;
using jalneLio.Pos.Bo;
using NHibernate;
using NHibernate.Linq;

namespace jalneLio.Pos.Dal
{
	public sealed class PosOrderToExternalUserIdBindingRepository : Repository<PosOrderToExternalUserIdBinding>
	{
		public void BindOrderToExternalId(ISession session, Guid orderId, string externalUserId, PosJalneLioExternalIdType externalIdType)
		{
			var posOrderToExternalUserIdBinding = session.QueryOver<PosOrderToExternalUserIdBinding>()
			                                             .Where(binding => binding.Id == orderId)
			                                             .Take(1)
			                                             .SingleOrDefault();

			// The flag is kept so the choice between Add and Update can wait until both fields are
			// set. An existing binding has both values overwritten, so the last call wins.
			var created = posOrderToExternalUserIdBinding == null;
			if (created)
			{
				posOrderToExternalUserIdBinding = new PosOrderToExternalUserIdBinding {Id = orderId};
			}

			posOrderToExternalUserIdBinding.ExternalUserId = externalUserId;
			posOrderToExternalUserIdBinding.ExternalIdType = externalIdType;

			if (created)
			{
				Add(session, posOrderToExternalUserIdBinding);
			}
			else
			{
				Update(session, posOrderToExternalUserIdBinding);
			}
		}

		public void UnbindOrderFromExternalId(ISession session, Guid orderId)
		{
			var posOrderToExternalUserIdBinding = session.QueryOver<PosOrderToExternalUserIdBinding>()
				.Where(binding => binding.Id == orderId)
				.Take(1)
				.SingleOrDefault();

			if (posOrderToExternalUserIdBinding != null)
			{
				// A missing binding is not an error; in that case the call changes nothing.
				Remove(session, posOrderToExternalUserIdBinding);
			}
		}

		public IList<PosOrderToExternalUserIdBinding> GetNotSent(ISession session, int limit)
		{
			// Takes up to limit bindings with no filter or ordering, so the database decides which
			// rows come back.
			return session.QueryOver<PosOrderToExternalUserIdBinding>().Take(limit).List();
		}
	}
}
