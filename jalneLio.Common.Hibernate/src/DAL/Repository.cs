/*
 * NHibernate repositories. Repository<TEntity, TKey> saves, updates and deletes, flushing and
 * trace-logging according to session extension flags. It also provides lookups by id, batched
 * multi-id fetches, a native SQL existence check and a fetch under a named lock. Repository<T>
 * handles Guid-keyed entities: it gives them a sequential Guid when the id is empty and calls
 * OnCreate before saving. Add in either class reaches the overridable SaveEntity, so the derived
 * override applies to every add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using jalneLio.Common.Domain.BO.DB;
using jalneLio.Common.Domain.DAL;
using jalneLio.Common.Exceptions.Custom;
using jalneLio.Common.Hibernate.DAL;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Persister.Entity;
using NHibernate.Transform;
using NLog;
using Alrilix.Common;

namespace jalneLio.Common.Hibernate.DAL
{
	public class Repository<T> : Repository<T, Guid>, IRepository<T>, IRepository<T, Guid> where T : class, IEntity
	{
		private readonly ILogger log;

		public Repository()
		{
			// Logger named after the runtime type, unlike the base class's static logger.
			log = LogManager.GetLogger(GetType().FullName);
		}

        private static void GenerateIdIfEmpty(IEntity entity)
        {
            // Only Guid.Empty is replaced, so ids set by the caller are kept.
            if (!Guid.Empty.Equals(entity.Id))
                return;
            entity.Id = Util.NewSequentialGuid();
        }

		public override TSubClass Add<TSubClass>(ISession session, TSubClass entity)
		{
            if (session.GetLogOnAddOrUpdateEnabled())
				log.Trace(string.Format("Entity {0} add requested.", entity));
            GenerateIdIfEmpty(entity);
            SaveEntity(session, entity);
			return entity;
		}

		protected static TEntity ValidateEntityFound<TEntity>(TEntity entity, string errorMessage, string frontMessage,
			params object[] p) where TEntity : class, IEntity
		{
			// Both messages are formatted with the same arguments.
			if (entity == null)
				throw new DataAccessException(Util.GetMessage(errorMessage, p), Util.GetMessage(frontMessage, p));

			return entity;
		}

		protected override void SaveEntity(ISession session, T entity)
		{
			// OnCreate runs before Save, so any state it sets is part of the insert.
			entity.OnCreate(session);
			session.Save(entity);
			if (session.GetFlushChangeEnabled())
				session.Flush();
			if (!session.GetLogOnAddOrUpdateEnabled())
				return;
			log.Trace(string.Format("Saved {0} with id {1}: {2}", entity.GetType().Name, entity.Id, entity));
		}
	}

	public class Repository<TEntity, TKey> : IRepository<TEntity, TKey> where TEntity : class, IEntity<TKey>
	{
		private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

		public virtual TSubClass Add<TSubClass>(ISession session, TSubClass entity) where TSubClass : TEntity
		{
			if (session.GetLogOnAddOrUpdateEnabled())
				Log.Trace(string.Format("Entity {0} add requested.", entity));
			SaveEntity(session, entity);
			return entity;
		}

		public virtual void Update(ISession session, TEntity entity)
		{
			if (session.GetLogOnAddOrUpdateEnabled())
				Log.Trace(string.Format("Entity {0} update requested.", entity));
			this.UpdateEntity(session, entity);
		}

		protected virtual void UpdateEntity(ISession session, TEntity entity)
		{
			session.Update(entity);
			if (session.GetFlushChangeEnabled())
				session.Flush();
			if (!session.GetLogOnAddOrUpdateEnabled())
				return;
			Log.Trace(string.Format("Updated {0} with id {1}: {2}", entity.GetType().Name, entity.Id, entity));
		}

		protected virtual void SaveEntity(ISession session, TEntity entity)
		{
			session.Save(entity);
			if (session.GetFlushChangeEnabled())
				session.Flush();
			if (!session.GetLogOnAddOrUpdateEnabled())
				return;
			Log.Trace(string.Format("Saved {0} with id {1}: {2}", entity.GetType().Name, entity.Id, entity));
		}

		public virtual void Remove(ISession session, TEntity entity)
		{
			// Logged regardless of the session's logging flag.
			Log.Trace(string.Format("Repository for {0} requested to remove entity {1} in current session.",
				typeof(TEntity).Name, entity));
			session.Delete(entity);
			if (!session.GetFlushChangeEnabled())
				return;
			session.Flush();
		}

		public virtual TEntity GetById(ISession session, TKey id)
		{
			var instance = session.Get<TEntity>(id);
			// Throws DataAccessException when no row is found, whereas TryGetById returns null.
			ValidateEntityFound(instance, "{0} with id {1} not found", null, typeof(TEntity), id);
			return instance;
		}

		public virtual TEntity TryGetById(ISession session, TKey id)
		{
			return session.Get<TEntity>(id);
		}

		public virtual bool Exists(ISession session, Type entityType, TKey id)
		{
			if (session == null)
				throw new ArgumentNullException(nameof(session));
			// The table comes from entityType's persister, not from TEntity, and its root table is
			// used.
			var persister = HibernateUtil.GetPersisterForType(session, entityType);
			string tableName = ((ILockable)persister).RootTableName;
			// T-SQL that assumes a column named id. The table name is formatted into the text,
			// while the id is bound as a parameter.
			string sql = string.Format(
				"if exists (select * from {0} where id=:id) select 1 else select 0", tableName);
			return session.CreateSQLQuery(sql).SetParameter("id", (object)id).UniqueResult<int>() == 1;
		}

		/// <summary>
		///     Возвращает все найденные записи, несуществующие записи игнорируются.
		/// </summary>
		public virtual HashSet<TEntity> GetByIds(ISession session, IEnumerable<TKey> ids, bool includeDeleted)
		{
			if (ids == null)
				throw new ArgumentNullException(nameof(ids));
			Log.Trace(string.Format("Entities {0} requested by ids.", typeof(TEntity)));
			var result = new HashSet<TEntity>();
			// Ids are deduplicated and handed to Util.RunByBlocks with a block size of 2000.
			// Results from each block are merged into one set.
			Util.RunByBlocks(new HashSet<TKey>(ids), 2000, (idsArray) =>
			{
				var q = session.CreateCriteria(typeof(TEntity))
					 .Add(Restrictions.In("Id", (ICollection)idsArray))
					 .SetResultTransformer(Transformers.RootEntity);
				// When deleted rows are excluded, the deletion criterion is added to each block's
				// query.
				if (!includeDeleted)
					q.Add(HibernateUtil.GetDeletionCriterion(false));
				result.UnionWith(q.List<TEntity>());
			});
			return result;
		}

		protected static TEntity ValidateEntityFound(TEntity entity, string errorMessage, string frontMessage,
			params object[] p)
		{
			if (entity == null)
				throw new DataAccessException(Util.GetMessage(errorMessage, p), Util.GetMessage(frontMessage, p));
			return entity;
		}

		protected static string EscapeLike(string text)
		{
			// Backslashes are escaped first, so the backslashes added afterwards are not doubled.
			// For example, "5%_a " becomes "5\%\_a". Null input returns null.
			return text?.Replace(@"\", @"\\").Replace("%", @"\%").Replace("[", @"\[")
				.Replace("]", @"\]").Replace("_", @"\_").Trim();
		}

		public TEntity GetByIdWithLock(ISession session, TKey id)
		{
			// The lock name is the type name and id, so entity X with id 7 locks "X_7".
			string resourceName = typeof(TEntity).Name + "_" + id;
			var stopwatch = Stopwatch.StartNew();
			HibernateUtil.Lock(session, resourceName);
			long acquiringLockTime = stopwatch.ElapsedMilliseconds;
			var entity = GetById(session, id);
			// Only the time to acquire the lock is measured. If GetById throws, no warning is
			// logged.
			if (acquiringLockTime > 200)
				Log.Warn(string.Format("SLOW: Aquiring lock for {0} takes {1} ms", resourceName, acquiringLockTime));

			return entity;
		}
	}
}
