/*
 * Caches, for each entity type, the Guid of the single row that type keeps, so later calls load it
 * with session.Get by id instead of querying. TryGetSingleton returns null when no row exists,
 * GetOrCreateSingleton saves one from the given factory, and GetSingleton throws instead. The
 * cache is static, so all sessions and threads in the process share it.
 */
using System;
using System.Collections.Concurrent;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Service.Contracts.Front.Exceptions;
using NHibernate;
using NHibernate.Linq;

namespace jalneLio.Pos.Extensions
{
	public static class PosSessionExtensions
	{
		/// <summary>
		/// Row id per entity type, filled once a row is found or created and never removed
		/// afterwards.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, Guid> SingletonIds = new ConcurrentDictionary<Type, Guid>();
		/// <summary>
		/// One lock object per type, so first lookups of different types don't block each other.
		/// </summary>
		private static readonly ConcurrentDictionary<Type, object> SingletonInitLocks = new ConcurrentDictionary<Type, object>();

		public static TEntity TryGetSingleton<TEntity>(this ISession session) where TEntity : class, IEntity
		{
			if (session == null)
				throw new ArgumentNullException("session");

			Guid id;
			// Fast path without locking; Guid.Empty counts as not yet known.
			if (SingletonIds.TryGetValue(typeof (TEntity), out id) && id != Guid.Empty)
				return session.Get<TEntity>(id);

			lock (SingletonInitLocks.GetOrAdd(typeof(TEntity), type => new object()))
			{
				// Checked again inside the lock because another thread may have cached the id
				// while this one waited.
				if (SingletonIds.TryGetValue(typeof(TEntity), out id) && id != Guid.Empty)
					return session.Get<TEntity>(id);

				var singleton = session.QueryOver<TEntity>()
				                       .Take(1)
				                       .SingleOrDefault();

				// Nothing is cached when no row exists, so the next call queries again.
				if (singleton == null)
					return null;

				// The cast requires the entity's id to be a Guid; any other entity type throws
				// InvalidCastException here.
				SingletonIds.TryAdd(typeof(TEntity), ((IEntity<Guid>)singleton).Id);
				return singleton;
			}
		}

		public static TEntity GetOrCreateSingleton<TEntity>(this ISession session, Func<TEntity> newInstanceCreator)
			where TEntity : class, IEntity
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (newInstanceCreator == null)
				throw new ArgumentNullException("newInstanceCreator");

			Guid id;
			if (SingletonIds.TryGetValue(typeof(TEntity), out id) && id != Guid.Empty)
				return session.Get<TEntity>(id);

			lock (SingletonInitLocks.GetOrAdd(typeof(TEntity), type => new object()))
			{
				if (SingletonIds.TryGetValue(typeof(TEntity), out id) && id != Guid.Empty)
					return session.Get<TEntity>(id);

				var singleton = session.QueryOver<TEntity>().Take(1).SingleOrDefault();

				if (singleton == null)
				{
					singleton = newInstanceCreator();
					session.Save(singleton);
					// Flush writes the insert now, before the id is cached, rather than waiting
					// for the session's next flush.
					session.Flush();
				}

				SingletonIds.TryAdd(typeof(TEntity), ((IEntity<Guid>)singleton).Id);
				return singleton;
			}
		}

		/// <summary>
		/// Throws JalneLioException instead of returning null when no row exists.
		/// </summary>
		public static TEntity GetSingleton<TEntity>(this ISession session) where TEntity : class, IEntity
		{
			if (session == null)
				throw new ArgumentNullException("session");

			var singleton = session.TryGetSingleton<TEntity>();
			if (singleton == null)
				throw new JalneLioException($"Singleton object of type {typeof(TEntity)} not found");

			return singleton;
		}

	}
}
