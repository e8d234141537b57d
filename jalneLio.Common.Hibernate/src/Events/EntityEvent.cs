/*
 * Mutable record naming an entity by Guid and EntityType with an ActionType that defaults to
 * Added; it does not derive from ConcreteIntegrationEvent.
 */
namespace jalneLio.Common.Hibernate.Events
{
    using System;

    public class EntityEvent
    {
        public EntityEvent(Guid id, EntityType type, ActionType action = ActionType.Added)
        {
            Type = type;
            Id = id;
            Action = action;
        }

        public EntityType Type { get; set; }
        public Guid Id { get; set; }
        public ActionType Action { get; set; }
    }
}
