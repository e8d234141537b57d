/*
 * Data contract for the answer to a promo code request: the code, a bonus figure and the cheque
 * footer as an XML string.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class PromoCodeRequestResult
	{
		[DataMember]
		public string PromoCode { get; set; }

		[DataMember]
		public decimal BonusPercent { get; set; }

		[DataMember]
		public string ChequeFooterXml { get; set; }
	}
}
