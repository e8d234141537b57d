/*
 * Immutable SetActivationInfo event wrapping one contract ActivationInfo; it keeps the reference
 * passed in, so changes made to that object before GetContent runs appear in the content.
 */
namespace jalneLio.Common.Hibernate.Events
{
    using global::Service.ReportsDataReplicator.Contracts;

    public sealed class SetActivationInfoEvent : ConcreteIntegrationEvent
    {
        public ActivationInfo ActivationInfo { get; }

        public SetActivationInfoEvent(ActivationInfo activationInfo)
        {
            ActivationInfo = activationInfo;
        }

        public override EventType GetEventType()
        {
            return EventType.SetActivationInfo;
        }
    }
}
