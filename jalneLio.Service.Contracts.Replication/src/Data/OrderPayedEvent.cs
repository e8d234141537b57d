/*
 * Records that an order was paid: its external id, the sum eligible for bonus and the payment
 * time.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "OrderPayedEvent",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class OrderPayedEvent
    {
        [DataMember(IsRequired = true)]
        public Guid Id { get; set; }

        [DataMember(IsRequired = true)]
        public string ExternalOrderId { get; set; }

        /// <summary>
        /// Obsolete but still required by the data contract, so it must be sent.
        /// </summary>
        [DataMember(IsRequired = true)]
        [Obsolete("Не используется с версии 14")]
        public string PromoCode { get; set; }

        [DataMember(IsRequired = true)]
        public decimal SumForBonus { get; set; }

        [DataMember(IsRequired = true)]
        public DateTime WhenPayed { get; set; }

        public override string ToString()
        {
            // WhenPayed is formatted with the current culture.
            return $"ordId:{ExternalOrderId};sumForBonus:{SumForBonus};whenPayed:{WhenPayed}";
        }
    }
}
