/*
 * Organization-level settings replicated to the point of sale: payment limits, activity flags,
 * promo code length, front and delivery settings, card masks and a web interface address. Each
 * member has a fixed JSON name and a data contract element named after the C# property. Required
 * members must appear in data contract payloads, while optional ones fall back to their type
 * defaults when absent.
 */
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(Name = "JalneLioOrganizationReplicationInfo", Namespace = "jalneLio.DataTransfer.Replication")]
    public class JalneLioOrganizationReplicationInfo
    {
        [DataMember(IsRequired = true)]
        [JsonProperty("organizationExternalId")]
        public string OrganizationExternalId { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("maxPaymentPercent")]
        public decimal MaxPaymentPercent { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("requiredChequeSum")]
        public decimal RequiredChequeSum { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("changed")]
        public bool Changed { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("name")]
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("minBalanceForPayment")]
        public decimal MinBalanceForPayment { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("allowPartialPayment")]
        public bool AllowPartialPayment { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("allowPaymentWithoutPhoto")]
        public bool AllowPaymentWithoutPhoto { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("promoCodeLength")]
        public int PromoCodeLength { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("requireUserInfo")]
        public bool RequireUserInfo { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("frontSettings")]
        public FrontSettings FrontSettings { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("deliverySettings")]
        public DeliverySettings DeliverySettings { get; set; }

        /// <summary>
        /// Optional array of CardMaskInfo; it is null when the element is not sent.
        /// </summary>
        [DataMember(IsRequired = false)]
        [JsonProperty("cardMasks")]
        public CardMaskInfo[] CardMasks { get; set; }

        /// <summary>
        /// Nullable, so an absent value stays null and can be told apart from an explicit false,
        /// which the required IsActive cannot do.
        /// </summary>
        [DataMember(IsRequired = false)]
        [JsonProperty("isOrganizationActive")]
        public bool? IsOrganizationActive { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("webInterfaceUrl")]
        public string WebInterfaceUrl { get; set; }

        public override string ToString()
        {
            // Interpolation uses the current culture, so a MaxPaymentPercent of 12.5 may print as
            // 12,5. Example output: extId:org1,maxPayPerc:50,changed:True.
            return $"extId:{OrganizationExternalId},maxPayPerc:{MaxPaymentPercent},changed:{Changed}";
        }
    }
}
