/*
 * Groups one organization's order events for replication: registered orders, payment events and
 * order-to-user bindings. ToString summarises them for logging, and HasData tells whether any of
 * them has entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "EventsReplicationPackage",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class EventsReplicationPackage
    {
        [DataMember(IsRequired = true)]
        public string OrganizationExternalId { get; set; }

        [DataMember(IsRequired = false)]
        public IList<RegisteredOrder> RegisteredOrders { get; set; }

        [DataMember(IsRequired = true)]
        public IList<OrderPayedEvent> PayedEvents { get; set; }

        [System.Obsolete("Удалено в версии 2015.09.29")]
        [DataMember(IsRequired = false)]
        public IList<OrderDividedByCashRegistersInfo> OrdersDividedByCashRegisters { get; set; }

        [DataMember(IsRequired = false)]
        public List<OrderToExternalUserIdBinding> OrderBindings { get; set; }

        public override string ToString()
        {
            // Null lists print as 0, so a missing collection does not make this throw.
            return $"orgId:{OrganizationExternalId} payedEvents:{PayedEvents?.Count ?? 0} registeredOrders:{RegisteredOrders?.Count ?? 0} orderBindings:{OrderBindings?.Count ?? 0}"; 
        }

        public bool HasData()
        {
            // True when at least one of the three lists is non-null and non-empty;
            // OrdersDividedByCashRegisters is not checked. Example: null orders, empty events and
            // one binding give true.
            return (RegisteredOrders != null && RegisteredOrders.Any())
                   || (PayedEvents != null && PayedEvents.Any())
                   || (OrderBindings != null && OrderBindings.Any());
        }
    }
}
