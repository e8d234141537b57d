/*
 * Base for events: each subclass names its EventType, and GetContent serializes the instance
 * itself.
 */
namespace jalneLio.Common.Hibernate.Events
{
    public abstract class ConcreteIntegrationEvent
    {
        public abstract EventType GetEventType();

        public byte[] GetContent()
        {
            return Serializer.Serialize(this);
        }
    }
}
