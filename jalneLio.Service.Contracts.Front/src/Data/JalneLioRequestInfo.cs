using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	/// <summary>
	/// Request naming an order, a guest's card id with its type and a payment type code.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioRequestInfo
	{
		[DataMember]
		public string OrderId { get; set; }

		[DataMember]
		public string CardExternalId { get; set; }

		[DataMember]
		public JalneLioExternalIdType CardExternalIdType { get; set; }

		[DataMember]
		public string PaymentTypeCode { get; set; }

		/// <summary>
		/// CardExternalId is left out, so the line shows only order, card type and payment type.
		/// </summary>
		public override string ToString()
		{
			return $"ordId:{OrderId};cardType:{CardExternalIdType};payType:{PaymentTypeCode}";
		}
	}
}
