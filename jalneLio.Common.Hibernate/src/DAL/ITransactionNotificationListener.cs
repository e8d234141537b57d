/*
 * Called after a named transaction commits or rolls back, with its session.
 */
using NHibernate;

namespace jalneLio.Common.Hibernate.DAL
{
	public interface ITransactionNotificationListener
	{
		void AfterCommit(ISession session, string transactionName);
		void AfterRollback(ISession session, string transactionName);
	}
}
