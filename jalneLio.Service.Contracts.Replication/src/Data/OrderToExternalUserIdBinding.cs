/*
 * Links an order, identified by a Guid, to a user identified by an external id string whose kind
 * ExternalIdType gives.
 */
using System;
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "OrderToExternalUserIdBinding",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class OrderToExternalUserIdBinding
    {
        [DataMember(IsRequired = true)]
        public Guid ExternalOrderId { get; set; }

        [DataMember(IsRequired = true)]
        public string ExternalUserId { get; set; }

        [DataMember(IsRequired = true)]
        public JalneLioExternalIdType ExternalIdType { get; set; }

        public override string ToString()
        {
            // Example output: ordId:<guid>;userId:u1;type: followed by the enum member name.
            return $"ordId:{ExternalOrderId};userId:{ExternalUserId};type:{ExternalIdType}";
        }
    }
}
