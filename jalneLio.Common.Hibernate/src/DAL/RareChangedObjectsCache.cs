/*
 * Base for in-memory lookup caches that a subclass fills from a single query in ProcessResult. The
 * cache is reloaded when AutoRefreshInterval has elapsed or after Reset. As a session listener it
 * records the names of transactions that saved or deleted a TObservable, and on commit of such a
 * transaction it calls Reset; a rollback only forgets the name. Reloads hold the write lock and
 * lookups hold the read lock. resetsCount keeps a reload that a Reset overtook from marking the
 * cache fresh.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using jalneLio.Common.Domain.DAL;
using Module.Common;
using NHibernate;
using NHibernate.Criterion;
using NLog;

namespace jalneLio.Common.Hibernate.DAL
{
	public abstract class RareChangedObjectsCache<TObservable, TKey, TValue> : ISessionNotificationListener, ITransactionNotificationListener, IRareChangedObjectsCache<TKey, TValue>
		where TObservable : class
	{
		/// <summary>
		/// Only whether a transaction name is present matters; the value is never read.
		/// </summary>
		private readonly ConcurrentDictionary<string, bool> changesByTransaction = new ConcurrentDictionary<string, bool>();
		protected readonly ILogger Log;
		protected readonly ReaderWriterLockSlim LockObj = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
		protected readonly Dictionary<TKey, TValue> Cache = new Dictionary<TKey, TValue>();
		/// <summary>
		/// MinValue marks the cache as stale. With the default zero interval, almost every TryGet
		/// reloads.
		/// </summary>
		private DateTime lastRefreshTime = DateTime.MinValue;
		/// <summary>
		/// Counts Reset calls, so a reload that a Reset overtook does not mark the cache fresh.
		/// </summary>
		private int resetsCount;
		public readonly ISessionManager SessionManager;

		protected RareChangedObjectsCache(ISessionManager sessionManager)
		{
			SessionManager = sessionManager ?? throw new ArgumentNullException(nameof(sessionManager));
			Log = LogManager.GetLogger(GetType().FullName);
		}

		/// <summary>
		///     Период перезагрузки кеша
		/// </summary>
		public TimeSpan AutoRefreshInterval { get; set; }

		protected abstract QueryOver<TObservable> GetQuery();

		protected abstract void ProcessResult(IList<object> result);

		public void Reset()
		{
			Interlocked.Increment(ref resetsCount);
			lastRefreshTime = DateTime.MinValue;
		}

		public void ReloadCacheIfNeeded(ISession session = null)
		{
			// Checked again under the lock, so threads that queued behind a reload skip repeating
			// it.
			if (SystemTime.Now - lastRefreshTime <= AutoRefreshInterval)
				return;
			LockObj.EnterWriteLock();
			try
			{
				if (SystemTime.Now - lastRefreshTime <= AutoRefreshInterval)
					return;
				var resetsBeforeReload = Volatile.Read(ref resetsCount);
				// A caller's session is reused when given; otherwise the query runs in a
				// transaction from the session manager.
				IList<object> list = session == null
					? SessionManager.CallTransacted(x => GetQuery().GetExecutableQueryOver(x).List<object>())
					: GetQuery().GetExecutableQueryOver(session).List<object>();
				// If ProcessResult throws after Clear, the cache may be partly filled and stays
				// stale, so the next call retries. A failing query leaves the old entries in
				// place.
				Cache.Clear();
				ProcessResult(list);
				// Example: the count is 5 before the query and a Reset raises it to 6 during the
				// query, so lastRefreshTime stays at MinValue and the next call reloads.
				if (resetsBeforeReload == Volatile.Read(ref resetsCount))
					lastRefreshTime = SystemTime.Now;
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, and TryGet then reads whatever the cache holds.
				Log.Error("Exception on cache invalidation: ", ex);
			}
			finally
			{
				LockObj.ExitWriteLock();
			}
		}

		void ISessionNotificationListener.OnSaveOrUpdate(ISession session, object entity, Guid id, object[] currentState,
			object[] previousState, string[] propertyNames,
			NHibernate.Type.IType[] types)
		{
			// Ignores other entity types and transactions with no name. TryAdd ignores a name that
			// is already recorded.
			if (!(entity is TObservable))
				return;
			string transactionName = HibernateSessionManager.GetTransactionName();
			if (string.IsNullOrEmpty(transactionName))
				return;
			changesByTransaction.TryAdd(transactionName, true);
		}

		void ISessionNotificationListener.OnDelete(ISession session, object entity, Guid id)
		{
			if (!(entity is TObservable))
				return;
			string transactionName = HibernateSessionManager.GetTransactionName();
			if (string.IsNullOrEmpty(transactionName))
				return;
			changesByTransaction.TryAdd(transactionName, true);
		}

		void ITransactionNotificationListener.AfterCommit(ISession session, string transactionName)
		{
			// Reset happens only when this transaction touched observed entities.
			if (!changesByTransaction.TryRemove(transactionName, out _))
				return;
			Reset();
		}

		void ITransactionNotificationListener.AfterRollback(ISession session, string transactionName)
		{
			changesByTransaction.TryRemove(transactionName, out _);
		}

		public virtual TValue TryGet(TKey key)
		{
			ReloadCacheIfNeeded();
			LockObj.EnterReadLock();
			try
			{
				// A missing key gives default(TValue), for example null for reference types.
				return Cache.TryGetValue(key, out TValue obj) ? obj : default;
			}
			finally
			{
				LockObj.ExitReadLock();
			}
		}
	}
}
