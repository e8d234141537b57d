/*
 * Describes one order line: product, quantities, sums before and after discount, extra charge and
 * print time, all as settable properties.
 */
using System;

namespace Service.ReportsDataReplicator.Contracts
{
    public class OrderItem
    {
        public Guid Id { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ProductCategory { get; set; }


        public decimal Amount { get; set; }
        public decimal RefundedAmount { get; set; }
        public decimal Sum { get; set; }
        public decimal SumAfterDiscount { get; set; }

        public bool CanBePayedWithJalneLio { get; set; }
        public string Comment { get; set; }

        public decimal FixedPrice { get; set; }
        /// <summary>
        /// Null when no print time is set; the non-nullable fields default to zero or false.
        /// </summary>
        public DateTimeOffset? PrintTime { get; set; }

        public decimal Extracharge { get; set; }
        public decimal Discount { get; set; }
    }
}
