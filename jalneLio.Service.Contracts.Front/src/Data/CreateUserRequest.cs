/*
 * Request data for creating a user: a phone and a name, both DataMembers.
 */
using System.Runtime.Serialization;

namespace jalneLio.Service.Contracts.Front.Data
{
	[DataContract(Namespace = "jalneLio.DataTransfer.Front")]
	public class CreateUserRequest
	{
		[DataMember]
		public string Phone { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}
