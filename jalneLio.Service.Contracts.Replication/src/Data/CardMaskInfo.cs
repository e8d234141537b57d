using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    /// <summary>
    /// Wire namespace differs from the replication types around it. Peers match on this name and
    /// namespace, so changing either breaks the exchange.
    /// </summary>
    [DataContract(
        Name = "CardMaskInfo",
        Namespace = "Brarovo.Card.Presentation.DTO")]
    public sealed class CardMaskInfo
    {
        /// <summary>
        /// Gets or sets the card mask unique pos identifier.
        /// </summary>
        [DataMember(IsRequired = true)]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the type of the mask.
        /// </summary>
        [DataMember(IsRequired = true)]
        [JsonProperty("maskType")]
        public CardMaskInfoType MaskType { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("autoCreateNewUsers")]
        public bool AutoCreateNewUsers { get; set; }

        /// <summary>
        /// Optional, so it is null when the element is absent from the payload.
        /// </summary>
        [DataMember(IsRequired = false)]
        [JsonProperty("cardNumberMask")]
        public string CardNumberMask { get; set; }
    }
}
