/*
 * Binds an order Guid to a user Guid, with optional ServerDependMacrodefsValues; each member
 * carries a camel-case JSON name.
 */
using System;
using System.Runtime.Serialization;
using jalneLio.Service.Contracts.Front.Data;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "OrderToUserBinding",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class OrderToUserBinding
    {
        [DataMember(IsRequired = true)]
        [JsonProperty("orderId")]
        public Guid OrderId { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("userId")]
        public Guid UserId { get; set; }

        /// <summary>
        /// Optional in both the data contract and JSON, so it is null when the element is absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        [JsonProperty("macrodefs")]
        public ServerDependMacrodefsValues Macrodefs { get; set; }
    }
}
