/*
 * Sets SQL Server's deadlock priority for a session. When a transaction begins, it runs SET
 * DEADLOCK_PRIORITY on the session's connection, enlisted in that transaction. SetSession must
 * have supplied the session before then.
 */
using System;
using System.Data.Common;
using jalneLio.Common.Domain.DAL;
using NHibernate;
using Common.Logging;

namespace jalneLio.Common.Hibernate.DAL
{
    public sealed class DeadLockPriorityInterceptor : EmptyInterceptor
    {
        private ISession session;
        private readonly string priority;

        public DeadLockPriorityInterceptor(DeadlockPriority deadlockPriority)
        {
            // The enum member name, upper-cased, becomes the level keyword in the statement.
            priority = deadlockPriority.ToString().ToUpperInvariant();
        }

        public override void AfterTransactionBegin(ITransaction tx)
        {
            using (var command = session.Connection.CreateCommand())
            {
                session.Transaction.Enlist(command);
                command.CommandText = $"SET DEADLOCK_PRIORITY {priority}";
                command.ExecuteNonQuery();
            }
        }

        public override void SetSession(ISession sessionLocal)
        {
            session = sessionLocal;
        }
    }
}
