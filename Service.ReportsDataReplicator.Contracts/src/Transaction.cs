/*
 * Defines a transaction record and the string names that go with it. Most Transaction fields are
 * nullable, so any of them can be absent and stays null. Constants holds a routing key, a queue
 * name and an exchange name as compile-time strings.
 */
using System;

namespace Service.ReportsDataReplicator.Contracts
{
    public class Transaction
    {
        public Guid Id { get; set; }
        public string dtype { get; set; }

        public Guid? OrderId { get; set; }
        public string LoyaltyProgramCode { get; set; }
        public Guid? SpecificLoginInfoId { get; set; }
        public decimal? Sum { get; set; }
        public int? Code { get; set; }
        public Guid? ReferentSpecificLoginInfoId { get; set; }
        /// <summary>
        /// CreatedOn is the only non-nullable timestamp here; if never set it equals
        /// DateTimeOffset.MinValue.
        /// </summary>
        public DateTimeOffset CreatedOn { get; set; }
        public Guid? GuestCategoryId { get; set; }
        public Guid? ParentTransaction { get; set; }
        public Guid? Wallet { get; set; }
        public string PaymentCode { get; set; }
        public string PaymentSystem { get; set; }
        /// <summary>
        /// Each Before field has a matching After field below, pairing rank number, name, review
        /// date and order sums.
        /// </summary>
        public DateTime? RankReviewDateBefore { get; set; }
        public decimal? OrdersSumFromLastRankReviewBefore { get; set; }
        public decimal? CurrentOrdersSumBefore { get; set; }
        public int? RankNumberBefore { get; set; }
        public string RankNameBefore { get; set; }
        public DateTime? RankReviewDateAfter { get; set; }
        public decimal? OrdersSumFromLastRankReviewAfter { get; set; }
        public decimal? CurrentOrdersSumAfter { get; set; }
        public int? RankNumberAfter { get; set; }
        public string RankNameAfter { get; set; }
        public Guid? ExternalTransactionId { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// Non-nullable int, so it reads as 0 when unset, like the same-named field in
        /// ActivationInfo.
        /// </summary>
        public int ActivationType { get; set; }
        public decimal? Ratio { get; set; }
        public Guid? BraratroBizLoginEntryId { get; set; }
        public string RequestId { get; set; }
        public Guid? MarketingCampaignId { get; set; }
        public decimal? LevelUpSum { get; set; }
        public Guid? BoughtMarketingCampaignId { get; set; }
        public int? QuantityUsed { get; set; }
        public int? QuantityLeft { get; set; }
        public Guid? NetworkId { get; set; }
        public Guid? OrganizationId { get; set; }
        public DateTime? LastOrderDate { get; set; }
        public string PaymentObjectType { get; set; }
        public string PaymentProviderCode { get; set; }
        public string PaymentWalletCode { get; set; }
        public Guid? PaymentObjectId { get; set; }
        public Guid? JalneLioLoginEntryId { get; set; }
        public DateTime? Birthday { get; set; }
    }

    /// <summary>
    /// Being const, these values are copied into each referencing assembly at compile time, so
    /// changing one needs those assemblies rebuilt.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Equals the full name of the Transaction type, namespace plus class name.
        /// </summary>
        public const string TransactionRoutingKey = "Service.ReportsDataReplicator.Contracts.Transaction";
        public const string TransactionQueue = "replicator.transaction.queue";

        public const string CoreEventsExchange = "CoreEvents";
    }
}
