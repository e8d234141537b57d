/*
 * Request to bind an external id of a given type to an order.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioExternalIdBindingRequest
	{
		[DataMember]
		public string OrderId { get; set; }

		[DataMember]
		public string ExternalId { get; set; }

		[DataMember]
		public JalneLioExternalIdType ExternalIdType { get; set; }

		/// <summary>
		/// The external id itself is left out; only the order id and type appear.
		/// </summary>
		public override string ToString()
		{
			return $"ordId:{OrderId};type:{ExternalIdType}";
		}
	}
}
