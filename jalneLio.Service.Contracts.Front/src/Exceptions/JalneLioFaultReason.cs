/*
 * Enum of fault reasons sent with a service fault; it has one member.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Exceptions
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public enum JalneLioFaultReason
	{
		[EnumMember]
		JalneLioNotActive
	}
}
