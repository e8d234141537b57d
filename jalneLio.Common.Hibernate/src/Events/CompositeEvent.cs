/*
 * CompositeEvent-typed event whose payload is a get-only list of byte arrays that callers fill
 * after construction.
 */
namespace jalneLio.Common.Hibernate.Events
{
    using System.Collections.Generic;

    public class CompositeEvent : ConcreteIntegrationEvent
    {
        public override EventType GetEventType()
        {
            return EventType.CompositeEvent;
        }

        public List<byte[]> IntegrationEvents { get; } = new List<byte[]>();
    }
}
