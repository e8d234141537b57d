/*
 * Immutable OrderStateChanged event recording an order's new OrderState together with its order,
 * guest, network and organization ids, an optional sum and an optional external transaction id.
 * OrderId and the organization id are required, while the guest, network, sum and transaction id
 * may be null. CreatedOn is a DateTimeOffset, so the offset travels with the time.
 */
using System;

namespace jalneLio.Common.Hibernate.Events
{
    public class OrderStateChangedEvent : ConcreteIntegrationEvent
    {
        /// <summary>
        /// The organizationId argument is stored in the OrganizatinId property, and that property
        /// name is the one readers of this event see.
        /// </summary>
        public OrderStateChangedEvent(Guid id, OrderState state, DateTimeOffset createdOn, Guid? guestId, Guid orderId,
            Guid? networkId, Guid organizationId, decimal? sum, Guid? externalTransactionId)
        {
            Id = id;
            State = state;
            CreatedOn = createdOn;
            GuestId = guestId;
            OrderId = orderId;
            NetworkId = networkId;
            OrganizatinId = organizationId;
            Sum = sum;
            ExternalTransactionId = externalTransactionId;
        }

        public Guid Id { get; }
        public DateTimeOffset CreatedOn { get; }
        public Guid? GuestId { get; }
        public Guid OrderId { get; }
        public Guid? NetworkId { get; }
        public Guid OrganizatinId { get; }
        public decimal? Sum { get; }
        public OrderState State { get; }
        public Guid? ExternalTransactionId { get; }

        public override EventType GetEventType()
        {
            return EventType.OrderStateChanged;
        }
    }
}
