/*
 * Wraps one Order in an integration event whose type is UpdateOrderWithFullContent; the order is
 * fixed at construction and read-only afterward.
 */
using Service.ReportsDataReplicator.Contracts;

namespace jalneLio.Common.Hibernate.Events
{
	public sealed class UpdateOrderFullEvent : ConcreteIntegrationEvent
	{
		public UpdateOrderFullEvent(Order order)
		{
			Order = order;
		}

		public Order Order { get; }

		public override EventType GetEventType() => EventType.UpdateOrderWithFullContent;
	}
}
