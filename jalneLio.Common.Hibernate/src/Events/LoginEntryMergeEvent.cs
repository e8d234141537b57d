/*
 * Immutable LoginEntryMerge event holding two Guids; the constructor takes the new id before the
 * old one, so swapped arguments go unnoticed.
 */
using System;

namespace jalneLio.Common.Hibernate.Events
{
    public sealed class LoginEntryMergeEvent : ConcreteIntegrationEvent
    {
        public LoginEntryMergeEvent(Guid newId, Guid oldId)
        {
            NewId = newId;
            OldId = oldId;
        }

        public Guid NewId { get; }
        public Guid OldId { get; }

        public override EventType GetEventType()
        {
            return EventType.LoginEntryMerge;
        }
    }
}
