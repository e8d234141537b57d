/*
 * User data replicated to the point of sale: identity, phone, name, balance, activity flag and
 * current orders sum, plus several obsolete usage and card-track members that remain in the
 * contract.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(Name = "JalneLioUserReplicationInfo", Namespace = "jalneLio.DataTransfer.Replication")]
    public class JalneLioUserReplicationInfo
    {
        [DataMember(IsRequired = true)]
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        
        [DataMember(IsRequired = false)]
        [JsonProperty("name")]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("balance")]
        public decimal Balance { get; set; }
        
        /// <summary>
        /// Obsolete only produces compiler warnings. The member is still required by the data
        /// contract, so payloads must keep including it.
        /// </summary>
        [Obsolete("Заполняется дефолтными значениями с 2016.03. Переехало в антифрод.")]
        [DataMember(IsRequired = true)]
        [JsonProperty("usages")]
        public int Usages { get; set; }
        
        [Obsolete("Заполняется дефолтными значениями с 2016.03. Переехало в антифрод.")]
        [DataMember(IsRequired = true)]
        [JsonProperty("maxUsages")]
        public int? MaxUsages { get; set; }
        
        [Obsolete("Заполняется дефолтными значениями с 2016.03. Переехало в антифрод.")]
        [DataMember(IsRequired = true)]
        [JsonProperty("lastUsagesResetTime")]
        public DateTime? LastUsagesResetTime { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Also obsolete but still required, so it must be present in each serialized user.
        /// </summary>
        [DataMember(IsRequired = true)]
        [JsonProperty("magnetCardTrack")]
        [Obsolete]
        public string MagnetCardTrack { get; set; }

        /// <summary>
        /// Optional; an absent element leaves zero.
        /// </summary>
        [DataMember(IsRequired = false)]
        [JsonProperty("currentOrdersSum")]
        public decimal CurrentOrdersSum { get; set; }
    }
}
