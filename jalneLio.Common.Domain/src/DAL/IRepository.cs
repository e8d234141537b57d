using System.Collections.Generic;
using jalneLio.Common.Domain.BO.DB;
using NHibernate;

namespace jalneLio.Common.Domain.DAL
{
	/// <summary>
	/// Each call takes the caller's session, so the caller owns the unit of work and transaction.
	/// TKey is contravariant, so a repository for a base key type can serve a derived key type.
	/// </summary>
	public interface IRepository<TEntity, in TKey> where TEntity : class, IEntity<TKey>
	{
		/// <summary>
		/// Returns the entity as its own subclass type, so callers keep the concrete type without
		/// casting.
		/// </summary>
		TSubClass Add<TSubClass>(ISession session, TSubClass entity) where TSubClass : TEntity;
		void Update(ISession session, TEntity entity);
		void Remove(ISession session, TEntity entity);
		/// <summary>
		/// Gets the by id.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		TEntity GetById(ISession session, TKey id);

		/// <summary>
		/// Tries the get by id.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		TEntity TryGetById(ISession session, TKey id);

		/// <summary>
		/// Exists the specified session.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="entityType">Type of the entity.</param>
		/// <param name="id">The id.</param>
		/// <returns></returns>
		bool Exists(ISession session, System.Type entityType, TKey id);

		/// <summary>
		/// Gets by ids.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="ids">The identifiers.</param>
		/// <param name="includeDeleted">if set to <c>true</c> [include deleted].</param>
		/// <returns></returns>
		HashSet<TEntity> GetByIds(ISession session, IEnumerable<TKey> ids, bool includeDeleted);

		TEntity GetByIdWithLock(ISession session, TKey id);
	}

	public interface IRepository<TEntity> : IRepository<TEntity, System.Guid> where TEntity : class, IEntity
	{
	}

	/// <summary>
	/// Defines the priority of a database session.
	/// </summary>
	public enum DeadlockPriority
	{
		/// <summary>
		/// Values are explicit, so the numbers 0 to 2 stay fixed if members are reordered. Order
		/// runs Low &lt; Normal &lt; High.
		/// </summary>
		Low = 0,
		Normal = 1,
		High = 2
	}
}
