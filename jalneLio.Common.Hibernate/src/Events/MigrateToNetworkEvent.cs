/*
 * Immutable MigrateToNetwork event carrying a network Guid and an organization Guid, both required
 * here, unlike the nullable NetworkId on ChangeGuestBonusRankInfoEvent and OrderStateChangedEvent.
 */
using System;

namespace jalneLio.Common.Hibernate.Events
{
    public sealed class MigrateToNetworkEvent : ConcreteIntegrationEvent
    {
        public MigrateToNetworkEvent(Guid networkId, Guid organizationId)
        {
            NetworkId = networkId;
            OrganizationId = organizationId;
        }

        public Guid NetworkId { get; }
        public Guid OrganizationId { get; }

        public override EventType GetEventType()
        {
            return EventType.MigrateToNetwork;
        }
    }
}
