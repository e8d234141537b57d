/*
 * Immutable record of one SpecificLoginInfoId's bonus rank state before and after a change: for
 * each side it holds the review date, the orders sum since the last review, the current orders
 * sum, the rank number and the rank name. It also carries optional order, network and organization
 * ids. It reports itself as ChangeGuestBonusRankInfo, and its content is what the inherited
 * GetContent serializes.
 */
using System;

namespace jalneLio.Common.Hibernate.Events
{
    public sealed class ChangeGuestBonusRankInfoEvent : ConcreteIntegrationEvent
    {
        /// <summary>
        /// networkId and organizationId come last in the argument list although their properties
        /// are declared near the top, so positional callers must place them after rankNameAfter.
        /// </summary>
        public ChangeGuestBonusRankInfoEvent(Guid id, DateTime createdOn, Guid? orderId, Guid specificLoginInfoId,
            DateTime rankReviewDateBefore, decimal ordersSumFromLastRankReviewBefore, decimal currentOrdersSumBefore,
            int? rankNumberBefore, string rankNameBefore, DateTime rankReviewDateAfter,
            decimal ordersSumFromLastRankReviewAfter, decimal currentOrdersSumAfter, int rankNumberAfter,
            string rankNameAfter, Guid? networkId, Guid? organizationId)
        {
            Id = id;
            CreatedOn = createdOn;
            OrderId = orderId;
            SpecificLoginInfoId = specificLoginInfoId;
            RankReviewDateBefore = rankReviewDateBefore;
            OrdersSumFromLastRankReviewBefore = ordersSumFromLastRankReviewBefore;
            CurrentOrdersSumBefore = currentOrdersSumBefore;
            RankNumberBefore = rankNumberBefore;
            RankNameBefore = rankNameBefore;
            RankReviewDateAfter = rankReviewDateAfter;
            OrdersSumFromLastRankReviewAfter = ordersSumFromLastRankReviewAfter;
            CurrentOrdersSumAfter = currentOrdersSumAfter;
            RankNumberAfter = rankNumberAfter;
            RankNameAfter = rankNameAfter;
            NetworkId = networkId;
            OrganizationId = organizationId;
        }

        public Guid Id { get; }
        public DateTime CreatedOn { get; }
        public Guid? OrderId { get; }
        public Guid? NetworkId { get; }
        public Guid? OrganizationId { get; }
        public Guid SpecificLoginInfoId { get; }
        public DateTime RankReviewDateBefore { get; }
        public decimal OrdersSumFromLastRankReviewBefore { get; }
        public decimal CurrentOrdersSumBefore { get; }
        /// <summary>
        /// Only the before side is nullable: RankNumberAfter always holds a value, while
        /// RankNumberBefore can be null.
        /// </summary>
        public int? RankNumberBefore { get; }
        public string RankNameBefore { get; }
        public DateTime RankReviewDateAfter { get; }
        public decimal OrdersSumFromLastRankReviewAfter { get; }
        public decimal CurrentOrdersSumAfter { get; }
        public int RankNumberAfter { get; }
        public string RankNameAfter { get; }

        public override EventType GetEventType()
        {
            return EventType.ChangeGuestBonusRankInfo;
        }
    }
}
