/*
 * Envelope that takes the event type and serialized bytes once, in its constructor, so later
 * changes to the source event are not reflected.
 */
namespace jalneLio.Common.Hibernate.Events
{
    public sealed class IntegrationEvent
    {
        public IntegrationEvent(ConcreteIntegrationEvent concreteEvent)
        {
            Type = concreteEvent.GetEventType();
            Content = concreteEvent.GetContent();
        }

        public EventType Type { get; }
        public byte[] Content { get; }
    }
}
