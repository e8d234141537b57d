/*
 * Revisioned snapshot of an organization's settings, users, cheque settings, mobile payments and
 * order-to-user bindings. ItemsCount decides whether ToString prints the details or just Empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(Name = "NomenclatureReplicationPackage", Namespace = "jalneLio.DataTransfer.Replication")]
    public class NomenclatureReplicationPackage
    {
        [DataMember(IsRequired = true)]
        [JsonProperty("revision")]
        public long Revision { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("organization")]
        public JalneLioOrganizationReplicationInfo Organization { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("users")]
        public IList<JalneLioUserReplicationInfo> Users { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("chequeSettings")]
        public ChequeSettings ChequeSettings { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("mobilePaymentsForCurrentOrders")]
        public JalneLioOrderMobilePaymentInfo[] MobilePaymentsForCurrentOrders { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("orderToUserBindings")]
        public OrderToUserBinding[] OrderToUserBindings { get; set; }

        public override string ToString()
        {
            // A package that has users but an ItemsCount of zero still prints Empty.
            if (ItemsCount != 0)
            {
                 // Reads Users.Count and ChequeSettings.Items.Count directly, so Users, and Items
                 // whenever ChequeSettings is set, are expected to be non-null here.
                 return $"rev:{Revision} org:{Organization} users:{Users.Count} chequeSettings:{ChequeSettings?.Items.Count ?? 0} " +
                    $"mobilePaymentsForCurrentOrders:{MobilePaymentsForCurrentOrders?.Length  ?? 0} orderToUserBinding:{OrderToUserBindings?.Length ?? 0}";
            }

            return "Empty";
        }

        /// <summary>
        /// Sums the cheque settings items, mobile payments and bindings, counting null as zero;
        /// users are not counted. Example: 2 items, no payments and 3 bindings give 5.
        /// </summary>
        public int ItemsCount => (ChequeSettings?.Items.Count ?? 0) + (MobilePaymentsForCurrentOrders?.Length ?? 0) + (OrderToUserBindings?.Length ?? 0);
    }
}
