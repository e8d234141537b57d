/*
 * Fault detail sent to callers: a message and a nullable reason that JalneLioException leaves null
 * unless given one.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Exceptions
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class JalneLioServiceFault
	{
		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public JalneLioFaultReason? Reason { get; set; }
	}
}
