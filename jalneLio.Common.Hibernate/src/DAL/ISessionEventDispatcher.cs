using jalneLio.Common.Hibernate.Events;
using NHibernate;

namespace jalneLio.Common.Hibernate.DAL
{
	/// <summary>
	/// Plain and integration events have separate overloads. Commit receives the session, and
	/// Rollback drops what was dispatched.
	/// </summary>
	public interface ISessionEventDispatcher
	{
		void Dispatch(object @event);
		void Dispatch(ConcreteIntegrationEvent @event);
		void Commit(ISession session);
		void Rollback();
	}
}
