/*
 * Fault detail of the POS configuration service, holding a message text that its only constructor
 * sets.
 */
using System.Runtime.Serialization;

namespace jalneLio.Pos.Contracts.Exceptions
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Pos")]
	public class JalneLioPosServiceFault
	{
		public JalneLioPosServiceFault(string message)
		{
			Message = message;
		}

		[DataMember]
		public string Message { get; set; }
	}
}
