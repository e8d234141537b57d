using System;
using NHibernate;

namespace jalneLio.Common.Domain.BO.DB
{
	/// <summary>
	/// Guid-keyed entity contract implemented by BaseEntity.
	/// </summary>
	public interface IEntity : IEntity<Guid>
	{
		/// <summary>
		/// Call this on entity creation
		/// </summary>
		void OnCreate(ISession session);

		/// <summary>
		/// Returns a copy with a fresh Id.
		/// </summary>
		object CloneWithNewId();
	}

	public interface IEntity<TKey>
	{
		/// <summary>
		/// Gets the Id.
		/// </summary>
		/// <value>
		/// The Id.
		/// </value>
		TKey Id { get; set; }
	}

	public interface IRevisionEntity : IEntity
	{
		long Revision { get; set; }
	}

	public interface IWhenCreatedEntity : IEntity
	{
		DateTime WhenCreated { get; }
	}

	public interface IWhenUpdatedEntity : IEntity
	{
		DateTime WhenUpdated { get; }
	}
	/// <summary>
	/// DbRevisionGenerator supplies these from a database sequence, and RevisionGenerator caches
	/// one per thread.
	/// </summary>
	public interface IRevisionGenerator
	{
		long GetNewRevision();
	}
}
