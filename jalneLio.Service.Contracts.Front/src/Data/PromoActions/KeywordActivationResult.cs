using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data.PromoActions
{
	/// <summary>
	/// Result of a keyword activation, carrying card data as a JalneLioCardInfo.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class KeywordActivationResult
	{
		[DataMember]
		public JalneLioCardInfo CardInfo { get; set; }
	}
}
