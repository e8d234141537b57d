/*
 * Data contract for the reply to sending POS events: a result code and a message, both strings.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class SendPosEventsResult
	{
		[DataMember]
		public string ResultCode { get; set; }

		[DataMember]
		public string Message { get; set; }
	}
}
