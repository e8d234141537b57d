/*
 * Describes one cheque settings item: a named threshold with its bonus ratio, a comment, optional
 * SMS text and a lifetime in hours. Each property has a fixed camel-case JSON name, while its data
 * contract element name follows the C# property name.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "ChequeSettingsItem",
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class ChequeSettingsItem
    {
        [DataMember(IsRequired = true)]
        [JsonProperty("commentText")]
        public string CommentText { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("smsTemplateText")]
        public string SmsTemplateText { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("sendSms")]
        public bool SendSms { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("threshold")]
        public decimal Threshold { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("bonusRatio")]
        public decimal BonusRatio { get; set; }

        [DataMember(IsRequired = true)]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Whole hours, and required. Renaming the property changes the data contract element name,
        /// because DataMember sets no Name.
        /// </summary>
        [DataMember(IsRequired = true)]
        [JsonProperty("ttlInHours")]
        public int TtlInHours { get; set; }

        [DataMember(IsRequired = false)]
        [JsonProperty("ttlConfirmationSum")]
        public int TtlConfirmationSum { get; set; }
    }
}
