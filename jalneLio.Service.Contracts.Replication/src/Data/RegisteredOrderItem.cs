/*
 * One line of a registered order: product code, name and category, amount, sums before and after
 * discount, whether it may be paid with JalneLio, plus an optional comment, fixed price, print
 * time, extra charge and discount.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "RegisteredOrderItem",
        Namespace = "http://schemas.datacontract.org/2004/07/jalneLio.DataTransfer.Replication")]
    public class RegisteredOrderItem
    {
        /// <summary>
        /// Optional, unlike the order's own Id, so an absent value leaves the default Guid.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid Id { get; set; }

        [DataMember(IsRequired = true)]
        public string ProductCode { get; set; }

        [DataMember(IsRequired = true)]
        public string ProductName { get; set; }

        [DataMember(IsRequired = false)]
        public string ProductCategory { get; set; }

        [DataMember(IsRequired = true)]
        public decimal Amount { get; set; }

        [DataMember(IsRequired = true)]
        public decimal Sum { get; set; }

        [DataMember(IsRequired = true)]
        public decimal SumAfterDiscount { get; set; }

        [DataMember(IsRequired = true)]
        public bool CanBePayedWithJalneLio { get; set; }

        /// <summary>
        /// Virtual, as are FixedPrice and PrintTime, so a subclass can override them. Their data
        /// member names still follow the property names.
        /// </summary>
        [DataMember(IsRequired = false)]
        public virtual string Comment { get; set; }

        [DataMember(IsRequired = false)]
        public virtual decimal FixedPrice { get; set; }

        [DataMember(IsRequired = false)]
        public virtual DateTimeOffset? PrintTime { get; set; }

        [DataMember(IsRequired = false)]
        public decimal Extracharge { get; set; }

        [DataMember(IsRequired = false)]
        public decimal Discount { get; set; }
    }
}
