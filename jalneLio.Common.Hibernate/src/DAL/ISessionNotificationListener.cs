/*
 * Receives entity saves, updates and deletes together with the session and the Guid id. On saves,
 * previousState is null.
 */
using System;
using NHibernate;
using NHibernate.Type;

namespace jalneLio.Common.Hibernate.DAL
{
	public interface ISessionNotificationListener
	{
		void OnSaveOrUpdate(ISession session, object entity, Guid id, object[] currentState, object[] previousState, string[] propertyNames, IType[] types);
		void OnDelete(ISession session, object entity, Guid id);
	}
}
