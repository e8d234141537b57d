/*
 * Schedules an event under a numeric id, with a separate overload for integration events.
 */
using jalneLio.Common.Hibernate.Events;

namespace jalneLio.Common.Hibernate.DAL
{
	public interface IEventScheduler
	{
		void Schedule(long eventId, object @event);
		void Schedule(long eventId, ConcreteIntegrationEvent @event);
	}
}
