/*
 * Manages NHibernate sessions and transactions per thread. Nested RunTransacted and CallTransacted
 * calls on one thread share one session and one transaction, held in thread-local slots with a
 * depth counter. The outermost call begins the transaction, commits or rolls it back, and disposes
 * the session. CallInNewTransaction instead opens a separate session with its own transaction,
 * optionally with a deadlock priority. Commit and rollback first go through the session event
 * dispatcher and then notify the transaction listeners, and each running transaction is recorded
 * with its start time and caller stack for GetRunningSessionsInfo.
 */
using jalneLio.Common.Domain;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Transform;
using NHibernate.Util;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using NHibernate.SqlCommand;
using Alrilix.Common.Extensions;
using jalneLio.Common.Hibernate.Events;
using ISession = NHibernate.ISession;
using IsolationLevel = System.Data.IsolationLevel;

namespace jalneLio.Common.Hibernate.DAL
{
    public sealed class HibernateSessionManager : ISessionManager, IReadonlySessionManager, ILongRunningSessionManager, IReportsSessionManager
    {
        private static readonly ILogger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Nesting depth of transacted calls on this thread: 0 means none is open, and 1 marks the
        /// outermost call.
        /// </summary>
        private readonly ThreadLocal<int> transactionsCount = new ThreadLocal<int>(() => 0);
        /// <summary>
        /// Session shared by nested calls on this thread. It is null until GetOrCreateSession opens
        /// one, and set back to null when the depth returns to 0.
        /// </summary>
        private readonly ThreadLocal<ISession> currentSession = new ThreadLocal<ISession>(() => null);
        /// <summary>
        /// Key of this thread's current entry in runningSessions. It defaults to 0.
        /// </summary>
        private readonly ThreadLocal<long> currentSessionId = new ThreadLocal<long>();

        /// <summary>
        /// Entries for transactions in progress on all threads, read by GetRunningSessionsInfo.
        /// </summary>
        private readonly ConcurrentDictionary<long, RunningSessionInfo> runningSessions = new ConcurrentDictionary<long, RunningSessionInfo>();
        private readonly bool readOnlyMode;

        private IList<ITransactionNotificationListener> listeners = new ITransactionNotificationListener[0];  
        /// <summary>
        /// Advanced only with Interlocked.Increment, so two threads never receive the same id.
        /// Because it starts at 0, the first id is 1.
        /// </summary>
        private long currentSessionIdCounter;
        
        private EntitiesInterceptor entitiesInterceptor;
        
        public int TransactionsCount => transactionsCount.Value;

        public EntitiesInterceptor EntitiesInterceptor
        {
            get { return entitiesInterceptor; }
            set
            {
                entitiesInterceptor = value;
                // Setting the interceptor also registers those of its listeners that are
                // transaction listeners.
                TransactionListeners = value.Listeners.OfType<ITransactionNotificationListener>().ToArray();
            }
        }

        public ISessionEventDispatcher SessionEventDispatcher { get; set; }

        public IList<ITransactionNotificationListener> TransactionListeners
        {
            set
            {
                // Adds to the existing listeners instead of replacing them. Distinct drops any
                // listener already present, so assigning the same list twice still registers each
                // listener once.
                listeners = listeners.Concat(value).Distinct().ToArray();
            }
        }

        private HibernateSessionManager()
        {
        }

        public HibernateSessionManager(string sessionFactoryConfigPath, string connectionString, int commandTimeout)
            : this(sessionFactoryConfigPath, connectionString, commandTimeout, false)
        {
        }

        public HibernateSessionManager(string sessionFactoryConfigPath, string connectionString, int commandTimeout, bool readOnlyMode):this()
        {
            try
            {
                // Any failure while reading the configuration or building the factory is logged
                // and rethrown, so construction fails.
                var cfg = HibernateUtil.ConfigureHibernate(sessionFactoryConfigPath, connectionString, commandTimeout);                
                SessionFactory = cfg.BuildSessionFactory();
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error in nhibernate config: {0}", ex));
                throw;
            }
            this.readOnlyMode = readOnlyMode;
        }

        public HibernateSessionManager(ISessionFactory sessionFactory): this()
        {
            SessionFactory = sessionFactory;
            listeners = new ITransactionNotificationListener[0];
        }

        public ISessionFactory SessionFactory { get; }

        public IStatelessSession GetStatelessSession()
        {
            var session = SessionFactory.OpenStatelessSession();
            // Stateless sessions get the same read committed and XACT_ABORT settings as ordinary
            // sessions.
            SetIsolationLevel(session);
            return session;
        }

        private void SetIsolationLevel(IStatelessSession session)
        {
            // With XACT_ABORT ON, SQL Server rolls back the whole transaction when a statement
            // raises a run-time error.
            var query = session.CreateSQLQuery(
                "set transaction isolation level read committed;" +
                "set xact_abort on;");
            query.ExecuteUpdate();
        }

        private void SetIsolationLevel(ISession session)
        {
            var query = session.CreateSQLQuery(
                "set transaction isolation level read committed;" +
                "set xact_abort on;");
            query.ExecuteUpdate();
        }

        public ISession GetOrCreateSession()
        {
            // Reusing the stored session makes nested calls on this thread work in the same
            // session and transaction.
            if (currentSession.Value != null)
            {
                return currentSession.Value;
            }

            var session = this.EntitiesInterceptor != null
                ? SessionFactory.OpenSession(this.EntitiesInterceptor)
                : SessionFactory.OpenSession();

            // In read-only mode nothing is flushed and entities load as read-only. Otherwise
            // changes are flushed at commit.
            session.FlushMode = readOnlyMode ? FlushMode.Never : FlushMode.Commit;
            if (readOnlyMode)
            {
                session.DefaultReadOnly = true;
            }

            currentSession.Value = session;
            SetIsolationLevel(session);
            return session;
        }

        [DebuggerStepThrough]
        private void CommitTransaction(ISession session)
        {
            // The running-session entry is removed before committing, so it is gone even if the
            // commit throws.
            ForgetCurrentSessionInfo();

            // The dispatcher receives the session before the commit, so any work it does through
            // the session falls inside this transaction.
            SessionEventDispatcher?.Commit(session);

            var transaction = session.Transaction;
            // A missing or inactive transaction is not committed, but the listeners are still
            // notified.
            if (transaction != null && transaction.IsActive)
            {
                transaction.Commit();
            }

            // The name is the managed thread id, which ties the notification to the thread that
            // ran the work.
            string transactionName = GetTransactionName();

            foreach (var listener in listeners)
            {
                listener.AfterCommit(session, transactionName);
            }
        }

        [DebuggerStepThrough]
        private void RollbackTransaction(ISession session)
        {
            ForgetCurrentSessionInfo();

            SessionEventDispatcher?.Rollback();

            var transaction = session.Transaction;
            if (transaction != null && transaction.IsActive)
            {
                transaction.Rollback();
            }

            var transactionName = GetTransactionName();

            foreach (var listener in listeners)
            {
                listener.AfterRollback(session, transactionName);
            }
        }

        /// <summary>
        /// Called from catch blocks. A failure during rollback is logged and swallowed, so the
        /// caller rethrows the original exception.
        /// </summary>
        private void TryRollbackTransaction(ISession session)
        {
            try
            {
                RollbackTransaction(session);
            }
            catch (Exception exception)
            {
                log.Error(exception);
            }
        }

        [DebuggerNonUserCode]
        public void RunTransacted(Action<ISession> action)
        {
            // Wraps the action as a function so it can use the generic CallTransacted path. The 0
            // result is discarded.
            Func<ISession, int> func = s =>
                                        {
                                            action(s);
                                            return 0;
                                        };
           CallTransacted(func, true);
        }

        [DebuggerNonUserCode]
        public void RunInNewTransaction(Action<ISession> action)
        {
            Func<ISession, int> func = s =>
            {
                action(s);
                return 0;
            };
            CallInNewTransaction(func);
        }

        [DebuggerNonUserCode]
        public void RunInNewTransaction(Action<ISession> action, DeadlockPriority deadlockPriority)
        {
            Func<ISession, int> func = s =>
            {
                action(s);
                return 0;
            };
            CallInNewTransaction(func, deadlockPriority);
        }

        [DebuggerNonUserCode]
        public TResult CallTransacted<TResult>(Func<ISession, TResult> func)
        {
            return CallTransacted(func, true);
        }

        [DebuggerNonUserCode]
        public TResult CallTransactedWithoutCommit<TResult>(Func<ISession, TResult> func)
        {
            // The outermost call rolls back instead of committing. A nested call joins the
            // enclosing transaction, and the outermost caller decides whether it is committed.
            return CallTransacted(func, false);
        }

        public RunningSessionInfo[] GetRunningSessionsInfo()
        {
            return runningSessions.Values.ToArray();
        }

        public void RememberCurrentSessionInfo()
        {
            // Skipping two frames, this method and its caller, makes the recorded stack start
            // above the transacted call.
            var trace = new StackTrace(2);
            var stackTraceFrames = trace.GetFrames();
            if (stackTraceFrames == null)
            {
                return;
            }

            var callStackBuilder = new StringBuilder();
            foreach (var frame in stackTraceFrames)
            {
                var frameMethod = frame.GetMethod();
                // Each frame is appended as Type.Method followed by an arrow, innermost first,
                // which leaves a trailing arrow at the end.
                callStackBuilder.AppendFormat("{0}.{1} <- ", frameMethod.DeclaringType?.Name ?? "", frameMethod.Name);
            }

            string stackTrace = callStackBuilder.ToString();

            // Drops any earlier entry for this thread before a new id replaces it.
            ForgetCurrentSessionInfo();

            currentSessionId.Value = Interlocked.Increment(ref currentSessionIdCounter);

            runningSessions.AddOrUpdate(
                currentSessionId.Value,
                new RunningSessionInfo() { StartDateTime = Module.Common.SystemTime.Now, CallStack = stackTrace },
                (k, v) => new RunningSessionInfo() { StartDateTime = Module.Common.SystemTime.Now, CallStack = stackTrace });
        }

        public void ForgetCurrentSessionInfo()
        {
            RunningSessionInfo runningSessionInfo;
            // On a thread that never recorded an entry the id is 0. Ids start at 1, so nothing is
            // found.
            if (runningSessions.TryRemove(currentSessionId.Value, out runningSessionInfo))
            {
                return;
            }

            if (runningSessions.ContainsKey(currentSessionId.Value))
            {
                log.Debug($"Running session with Id '{currentSessionId.Value}' exists but can not be removed");
            }
        }

        [DebuggerNonUserCode]
        public TResult CallTransacted<TResult>(Func<ISession, TResult> func, bool commit)
        {
            try
            {
                TResult funcResult;
                ISession session = GetOrCreateSession();

                try
                {
                    // The depth rises here and falls in the finally block even when an exception
                    // is thrown, so it always matches the nesting.
                    transactionsCount.Value++;

                    try
                    {
                        // Only depth 1 begins and ends the transaction. For example, the outer
                        // call at depth 1 begins it, an inner call at depth 2 skips both begin and
                        // commit, and the outer call, back at depth 1, commits.
                        if (transactionsCount.Value == 1)
                        {
                            session.BeginTransaction(IsolationLevel.ReadCommitted);
                            RememberCurrentSessionInfo();
                        }

                        funcResult = func(session);

                        if (transactionsCount.Value == 1)
                        {
                            if (commit)
                            {
                                CommitTransaction(session);
                            }
                            else
                            {
                                RollbackTransaction(session);
                            }
                        }
                    }
                    catch
                    {
                        // Any failure, even one inside a nested call, rolls back the shared
                        // transaction before the exception is rethrown.
                        TryRollbackTransaction(session);
                        throw;
                    }
                }
                finally
                {
                    transactionsCount.Value--;
                }

                return funcResult;
            }
            finally
            {
                // The depth has already been decremented at this point. Once it reaches 0, the
                // thread's session is disposed and cleared, so the next call opens a fresh one.
                if (transactionsCount.Value == 0)
                {
                    currentSession.Value?.Dispose();
                    currentSession.Value = null;
                }
            }
        }

        [DebuggerNonUserCode]
        public TResult CallInNewTransaction<TResult>(Func<ISession, TResult> func)
        {
            // Opens a new session that is independent of the thread's stored one, so this work
            // commits or rolls back on its own.
            var session = this.EntitiesInterceptor != null
                ? SessionFactory.OpenSession(this.EntitiesInterceptor)
                : SessionFactory.OpenSession();

            return CallInNewTransactionInternal(session, func);
        }

        public TResult CallInNewTransaction<TResult>(Func<ISession, TResult> func, DeadlockPriority deadlockPriority)
        {
            var deadLockPriorityInterceptor = new DeadLockPriorityInterceptor(deadlockPriority);
            // When the entities interceptor is set, it takes the session's interceptor slot.
            // Otherwise the priority interceptor takes the slot and runs its statement itself when
            // the transaction begins.
            var session = this.EntitiesInterceptor != null
                ? SessionFactory.WithOptions().Interceptor(this.EntitiesInterceptor).OpenSession()
                : SessionFactory.WithOptions().Interceptor(deadLockPriorityInterceptor)
                    .OpenSession();

            if (this.EntitiesInterceptor != null)
            {
                // A session has one interceptor, so beside the entities interceptor the priority is
                // set when the work starts, inside the transaction.
                deadLockPriorityInterceptor.SetSession(session);
                var work = func;
                // The wrapper sends the priority statement as the first step of the work, after
                // CallInNewTransactionInternal has begun the transaction.
                func = s =>
                {
                    deadLockPriorityInterceptor.AfterTransactionBegin(s.Transaction);
                    return work(s);
                };
            }

            return CallInNewTransactionInternal(session, func);
        }

        private TResult CallInNewTransactionInternal<TResult>(ISession session, Func<ISession, TResult> func)
        {
            try
            {
                // The new session gets the read committed and XACT_ABORT settings before its
                // transaction starts.
                SetIsolationLevel(session);
                session.BeginTransaction(IsolationLevel.ReadCommitted);
                RememberCurrentSessionInfo();

                TResult funcResult = func(session);

                CommitTransaction(session);
                return funcResult;
            }
            catch
            {
                TryRollbackTransaction(session);
                throw;
            }
            finally
            {
                // The session is closed in every case, because it is never stored in the
                // thread-local slot.
                session.Close();
            }
        }

        public void ExecuteNativeUpdate(string query, params object[] parameters)
        {
            // Joins the thread's open transaction if there is one, and otherwise runs in a
            // transaction of its own.
            RunTransacted(session =>
            {
                var nhQuery = session.CreateSQLQuery(query);

                if (parameters != null)
                {
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        // Parameters are bound by position, in the order given. A null array binds
                        // none.
                        nhQuery.SetParameter(i, parameters[i]);
                    }
                }

                nhQuery.ExecuteUpdate();
            });
        }

        public void ExecuteUpdate(string queryString)
        {
            RunTransacted(session =>
            {
                // CreateQuery parses HQL, unlike the native SQL that ExecuteNativeUpdate passes
                // on.
                var query = session.CreateQuery(queryString);
                query.ExecuteUpdate();
            });
        }

        public long GetMaxRevision<T>() where T : class, IEntity
        {
            long maxRevision = 0;

            RunTransacted(session =>
            {
                var result = session
                    .CreateCriteria<T>()
                    .SetProjection(Projections.Max("Revision"))
                    .List();

                if (result == null || result.Count == 0)
                {
                    return;
                }

                // Only long values are kept, so a null maximum from an empty table yields 0.
                // Including 0 in the set means the result is never below 0.
                maxRevision = result.OfType<long>().Concat(new[] { maxRevision }).Max();
            });

            return maxRevision;
        }

        public static string GetTransactionName()
        {
            // The invariant culture makes the id's text independent of the thread's culture.
            return Thread.CurrentThread.ManagedThreadId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
