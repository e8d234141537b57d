/*
 * Data contract for one discount settings item, shaped like the cheque item but with a discount
 * ratio and a TimeSpan lifetime. It has no JsonProperty names, so Json.NET would use the C#
 * property names.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "DiscountSettingsItem",
        Namespace = "http://schemas.datacontract.org/2004/07/jalneLio.DataTransfer.Replication")]
    public sealed class DiscountSettingsItem
    {
        [DataMember(IsRequired = true)]
        public string CommentText { get; set; }

        [DataMember(IsRequired = true)]
        public string SmsTemplateText { get; set; }

        [DataMember(IsRequired = true)]
        public decimal Threshold { get; set; }

        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        public bool SendSms { get; set; }

        /// <summary>
        /// Required yet nullable: the element must be present, though it may carry nil.
        /// </summary>
        [DataMember(IsRequired = true)]
        public TimeSpan? TimeToLive { get; set; }

        [DataMember(IsRequired = true)]
        public decimal DiscountRatio { get; set; }
    }
}
