using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	/// <summary>
	/// Request to unbind the order named by OrderId from the service.
	/// </summary>
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioUnbindOrderRequestInfo
	{
		[DataMember]
		public string OrderId { get; set; }

		/// <summary>
		/// Gives "ordId:" followed by the order id.
		/// </summary>
		public override string ToString()
		{
			return $"ordId:{OrderId}";
		}
	}
}
