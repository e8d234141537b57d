/*
 * Event tagged CreateOrderWithFullContent that carries a whole contract Order; it keeps the
 * reference passed in and does not copy it.
 */
namespace jalneLio.Common.Hibernate.Events
{
    using global::Service.ReportsDataReplicator.Contracts;

    public sealed class CreateOrderFullEvent : ConcreteIntegrationEvent
    {
        public CreateOrderFullEvent(Order order)
        {
            Order = order;
        }

        public Order Order { get; }

        public override EventType GetEventType()
        {
            return EventType.CreateOrderWithFullContent;
        }
    }
}
