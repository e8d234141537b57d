/*
 * Asks for a pool of promo codes of a given size for an organization, tagged with a request Guid.
 */
using System;
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Replication.Data
{
    [DataContract(
        Name = "PromoCodesPoolRequest", 
        Namespace = "jalneLio.DataTransfer.Replication")]
    public class PromoCodesPoolRequest
    {
        [DataMember(IsRequired = true)]
        public Guid RequestId { get; set; }

        [DataMember(IsRequired = true)]
        public int Size { get; set; }

        [DataMember(IsRequired = true)]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Example: a size of 100 for org A prints requestId:&lt;guid&gt;,size:100,org:A.
        /// </summary>
        public override string ToString() =>   $"requestId:{RequestId},size:{Size},org:{OrganizationId}";
    }
}
