/*
 * Carries one order as a flat set of settable properties: sums, payment and bonus timestamps,
 * table and staff details, and its line items as OrderItem objects. Every property is a plain
 * auto-property with no checks, so any value, including null strings or negative sums, passes
 * through unchanged.
 */
using System;
using System.Collections.Generic;

namespace Service.ReportsDataReplicator.Contracts
{
    public class Order
    {
        public Guid Id { get; set; }
        public long Revision { get; set; }

        public string PromoCode { get; set; }
        public decimal SumForBonus { get; set; }
        public decimal FullSum { get; set; }
        public decimal? PriceSum { get; set; }
        public DateTime RegistrationTime { get; set; }
        public string ExternalOrderId { get; set; }
        public decimal PaymentSum { get; set; }
        public DateTime? WhenPaymentDone { get; set; }
        public Guid OrganizationId { get; set; }

        public Guid? RelatedLoginId { get; set; }
        public decimal BonusAddedSum { get; set; }
        public DateTime? WhenBonusAdded { get; set; }
        public decimal PayedSum { get; set; }
        public DateTime? WhenPayed { get; set; }
        public decimal RefillSum { get; set; }
        public DateTime? WhenRefilled { get; set; }
        public string RestarauntSectionName { get; set; }
        public int TableNumber { get; set; }

        public int Number { get; set; }
        public int? FiscalChequeNumber { get; set; }
        public int GuestsCount { get; set; }
        public string WaiterName { get; set; }
        public string CashierName { get; set; }
        /// <summary>
        /// Open, precheque and close times use DateTimeOffset and keep their offset, unlike the
        /// DateTime fields above, which carry none.
        /// </summary>
        public DateTimeOffset OpenTime { get; set; }
        public DateTimeOffset? PrechequeTime { get; set; }
        public DateTimeOffset? CloseTime { get; set; }

        public int OrderType { get; set; }

        public DateTime? WhenOrderPayed { get; set; }

        /// <summary>
        /// There is no initializer, so Items is null on a new Order until a list is assigned.
        /// </summary>
        public IList<OrderItem> Items { get; set; }
        public bool IsRegisteredAsProcessed { get; set; }
    }
}
