/*
 * Carries the cheque settings sent in a replication package: a list of threshold items, footer
 * texts chosen by whether the user is known and has the maximum rank, and a level-up switch.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "ChequeSettings",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class ChequeSettings
    {
        /// <summary>
        /// Required in the data contract. NomenclatureReplicationPackage reads Items.Count whenever
        /// ChequeSettings is present, so senders supply a list, even an empty one.
        /// </summary>
        [DataMember(IsRequired = true)]
        [JsonProperty("items")]
        public IList<ChequeSettingsItem> Items { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("footerForUnknownUser")]
        public string FooterForUnknownUser { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("footerForKnownUser")]
        public string FooterForKnownUser { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("footerForKnownUserWithMaxRank")]
        public string FooterForKnownUserWithMaxRank { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("BillFooterForKnownUser")]
        public string BillFooterForKnownUser { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("billFooterForKnownUserWithMaxRank")]
        public string BillFooterForKnownUserWithMaxRank { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("allowLevelUp")]
        public bool AllowLevelUp { get; set; }
    }
}
