/*
 * Full description of an order registered at the point of sale: identifiers, promo code,
 * registration time, totals, table and staff details, open, precheque and close times, and its
 * line items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    /// <summary>
    /// Uses the full schemas.datacontract.org namespace, not the short one most other replication
    /// contracts here use. Changing it alters the element namespace on the wire.
    /// </summary>
    [DataContract(
        Name = "RegisteredOrder",
        Namespace = "http://schemas.datacontract.org/2004/07/jalneLio.DataTransfer.Replication")]
    public class RegisteredOrder
    {
        [DataMember(IsRequired = true)]
        public Guid Id { get; set; }

        [DataMember(IsRequired = true)]
        public string OrderId { get; set; }

        [DataMember(IsRequired = true)]
        public string PromoCode { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime WhenRegistered { get; set; }

        [DataMember(IsRequired = true)]
        public decimal FullSum { get; set; }

        [DataMember(IsRequired = false)]
        public String RestarauntSectionName { get; set; }

        [DataMember(IsRequired = false)]
        public int TableNumber { get; set; }

        [DataMember(IsRequired = false)]
        public int Number { get; set; }

        /// <summary>
        /// Nullable, unlike Number and TableNumber, which fall back to 0 when absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? FiscalChequeNumber { get; set; }

        [DataMember(IsRequired = false)]
        public int GuestsCount { get; set; }

        [DataMember(IsRequired = false)]
        public String WaiterName { get; set; }

        [DataMember(IsRequired = false)]
        public String CashierName { get; set; }

        /// <summary>
        /// Not nullable, so an absent value leaves default(DateTimeOffset), whereas PrechequeTime
        /// and CloseTime stay null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public DateTimeOffset OpenTime { get; set; }

        [DataMember(IsRequired = false)]
        public DateTimeOffset? PrechequeTime { get; set; }

        [DataMember(IsRequired = false)]
        public DateTimeOffset? CloseTime { get; set; }

        [DataMember(IsRequired = false)]
        public int OrderType { get; set; }

        [DataMember(IsRequired = false)]
        public string Conception { get; set; }

        [DataMember(IsRequired = false)]
        public string ParentOrderId { get; set; }

        [DataMember(IsRequired = false)]
        public string LegalEntityCode { get; set; }

        /// <summary>
        /// Required, so the item list must be present in every registered order.
        /// </summary>
        [DataMember(IsRequired = true)]
        public IList<RegisteredOrderItem> Items { get; set; }
    }
}
